// Stand-in for Prism's DelegateCommand<T> (the Prism.Core package is not served here) and for
// the host's command utilities built on it.
using System;
using System.Windows.Input;
using System.Windows.Threading;
using Prism.Commands;

namespace Prism.Commands
{
    /// <summary>
    /// A command that runs an action, enabled while its can-execute function says so.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace CalroVex.PrismUtility
{
    /// <summary>
    /// A delegate command that holds its handlers by strong reference.
    /// </summary>
    public class StrongDelegateCommand<T> : DelegateCommand<T>
    {
        public StrongDelegateCommand(Action<T> execute) : base(execute)
        {
        }

        public StrongDelegateCommand(Action<T> execute, Func<T, bool> canExecute) : base(execute, canExecute)
        {
        }
    }

    public static class StrongDelegateCommandHelper
    {
        /// <summary>
        /// Raises the command's CanExecuteChanged on the dispatcher's thread: directly when the
        /// caller is on it, else queued to it.
        /// </summary>
        public static void ReEvaluateCanExecutCommand(ICommand command, Dispatcher dispatcher)
        {
            if (command is DelegateCommand<object> delegateCommand)
            {
                if (dispatcher.CheckAccess())
                {
                    delegateCommand.RaiseCanExecuteChanged();
                }
                else
                {
                    dispatcher.BeginInvoke(new Action(delegateCommand.RaiseCanExecuteChanged));
                }
            }
        }
    }
}

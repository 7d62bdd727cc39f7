// Stand-in for the host application: its options dialog contracts, main window, document views,
// notification sink, message boxes and application service. It lets the library's code run
// outside the host; it is not the host.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalroVex.AppCommonContainer;
using CalroVex.CommonComponents.Analysis;
using CalroVex.CommonComponents.ResultsHandler;
using CalroVex.PublicInterfaces.Utils.Enums;

namespace CalroVex.Utils
{
    /// <summary>
    /// A page of the host's options dialog: listed by ComboListString, PictureHeader and
    /// LabelHeader, showing the panel that OptionForm returns.
    /// </summary>
    public interface IOptionSubForm
    {
        string ComboListString { get; }
        Image PictureHeader { get; }
        string LabelHeader { get; }
        Panel OptionForm { get; }
        void DialogClosed();
    }

    /// <summary>
    /// The panel of an options page, which the dialog asks to save its changes on OK.
    /// </summary>
    public interface IOptionsPanel
    {
        string PanelName { get; }
        bool SaveDataChanges(bool allPanelsBeforeSucceeded);
        bool Validate();
        void Dump();
    }

    /// <summary>
    /// The framed header box of an options page.
    /// </summary>
    public class OptionsBorderBox : UserControl
    {
    }

    /// <summary>
    /// The host's message box. It keeps what it was asked to show, since a modal box shown from a
    /// background task may never be closed.
    /// </summary>
    public static class TAMessageBox
    {
        /// <summary>
        /// Title and text of every box asked for, oldest first.
        /// </summary>
        public static readonly List<string[]> Shown = new List<string[]>();

        public static DialogResult Show(IWin32Window owner, string title, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            lock (Shown)
            {
                Shown.Add(new[] { title, text });
            }
            return MessageBox.Show(owner, text, title, buttons, icon);
        }
    }

    /// <summary>
    /// The host's notification sink: it prints each notification and keeps them for a caller to
    /// read.
    /// </summary>
    public static class MainAppNotify
    {
        /// <summary>
        /// Every notification received, oldest first.
        /// </summary>
        public static readonly List<Tuple<NotificationLevel, int, string>> Notifications = new List<Tuple<NotificationLevel, int, string>>();

        public static void NotifyDialog(NotificationLevel level, int code, string text, object details, bool modal, bool cancel, object owner = null)
        {
            NotifyNoDialog(level, code, text, details, modal);
        }

        public static void NotifyNoDialog(NotificationLevel level, int code, string text, object details, bool modal)
        {
            Console.WriteLine("{0} 0x{1:x}: {2}", level, code, text);
            lock (Notifications)
            {
                Notifications.Add(Tuple.Create(level, code, text));
            }
        }

        public static void NotifyNoDialogDebug(string text)
        {
            NotifyNoDialog(NotificationLevel.Event, 0, text, null, false);
        }
    }
}

namespace CalroVex.Utils.MainApp
{
    /// <summary>
    /// User levels of the host; a lower value has more rights.
    /// </summary>
    public enum UserLevel
    {
        Developer,
        Factory,
        Service,
        Supervisor,
        Operator
    }

    /// <summary>
    /// The running host application: its main window, active document and graph views.
    /// </summary>
    public class App : IDocViewApp
    {
        /// <summary>
        /// The level of the user logged in to the host.
        /// </summary>
        public static UserLevel UserLevel { get; set; } = UserLevel.Operator;

        /// <summary>
        /// Owner of the host's message boxes; may be null.
        /// </summary>
        public Form MainForm { get; set; }

        public IAppDoc ActiveDoc { get; set; }

        /// <summary>
        /// Opens a graph view of the given zones as the last view of the document.
        /// </summary>
        public void AddGraphView(IResultsDoc doc, List<Guid> zoneIds, GraphAxisDefaultsCollection axisDefaults)
        {
            doc.PhysicalViews.Add(new GraphView(zoneIds, axisDefaults));
        }
    }
}

namespace CalroVex.Mercury.General
{
    /// <summary>
    /// Access to the running host application.
    /// </summary>
    public static class MainApp
    {
        public static Utils.MainApp.App App { get; } = new Utils.MainApp.App();
    }
}

namespace CalroVex.AppCommonContainer
{
    /// <summary>
    /// A host that shows documents in views.
    /// </summary>
    public interface IDocViewApp
    {
        IAppDoc ActiveDoc { get; set; }
        void AddGraphView(IResultsDoc doc, List<Guid> zoneIds, GraphAxisDefaultsCollection axisDefaults);
    }
}

namespace CalroVex.PublicInterfaces.Utils.Enums
{
    public enum NotificationLevel
    {
        Event,
        WarningCancel,
        Critical
    }
}

namespace CalroVex.SystemWindowsForms
{
    /// <summary>
    /// The host's own copy of the Windows Forms enumeration, with the same values.
    /// </summary>
    public enum MessageBoxButtons
    {
        OK = 0,
        YesNo = 4
    }

    public enum MessageBoxIcon
    {
        Warning = 48
    }

    public enum DialogResult
    {
        None = 0,
        OK = 1,
        Yes = 6,
        No = 7
    }
}

namespace CalroVex.MercuryCommonApplicationService
{
    using CalroVex.SystemWindowsForms;

    /// <summary>
    /// Services that the host gives an instrument, such as asking the user.
    /// </summary>
    public interface IApplicationService
    {
        DialogResult PostTAMessageBox(string title, string text, MessageBoxButtons buttons, MessageBoxIcon icon, string details);
    }

    /// <summary>
    /// Asks the user in a Windows Forms message box and returns the answer.
    /// </summary>
    public class ApplicationService : IApplicationService
    {
        public DialogResult PostTAMessageBox(string title, string text, MessageBoxButtons buttons, MessageBoxIcon icon, string details)
        {
            string body = string.IsNullOrEmpty(details) ? text : details + Environment.NewLine + Environment.NewLine + text;
            return (DialogResult)MessageBox.Show(body, title, (System.Windows.Forms.MessageBoxButtons)buttons, (System.Windows.Forms.MessageBoxIcon)icon);
        }
    }
}

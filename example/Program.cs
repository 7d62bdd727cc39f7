using System;
using System.Windows.Forms;
using CalroVex.InstrumentSupport;
using CalroVex.Mercury.General;
using CalroVex.Mercury.GeneralUI.Options;
using CalroVex.Utils;

namespace Example
{
    /// <summary>
    /// The shortest host of the temperature calibration standards page: it does the options
    /// dialog's part and no more.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Example.exe [instrument model, default DSC3] [standards file, default standards.txt]
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            var model = args.Length > 0 ? (InstrumentType)Enum.Parse(typeof(InstrumentType), args[0], true) : InstrumentType.DSC3;
            var instrument = new TriosMercuryCommonInstrument(model, args.Length > 1 ? args[1] : "standards.txt");
            IOptionSubForm page = new TempCalOptions(instrument);

            var dialog = new Form { Text = page.LabelHeader, Width = 640, Height = 480 };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(new Button { Text = "Cancel", DialogResult = DialogResult.Cancel });
            buttons.Controls.Add(new Button { Text = "OK", DialogResult = DialogResult.OK });
            Panel panel = page.OptionForm;
            dialog.Controls.Add(panel);
            dialog.Controls.Add(buttons);
            MainApp.App.MainForm = dialog;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                ((IOptionsPanel)panel).SaveDataChanges(true);
            }
            page.DialogClosed();
        }
    }
}

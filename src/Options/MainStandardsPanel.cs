#pragma warning disable 1591

using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CalroVex.InstrumentSupport;
using CalroVex.MercuryDeviceSupport;
using CalroVex.Utils;
using CalroVex.Mercury.General;

namespace CalroVex.Mercury.GeneralUI.Options
{
    public class MainStandardsPanel : Panel, IOptionsPanel
    {
        [Localizable(false)]
        public static string panelName = "OptionDSCStandards";
        public string PanelName
        {
            get { return panelName; }
        }
        public TriosMercuryCommonInstrument Instrument { get; set;}
        public bool Dirty;
        public List<MercuryTemperatureKCellStandard> ModifiedList;
        /// <summary>
        /// save the changes if anything is Dirty
        /// </summary>
        /// <param name="allPanelsBeforeSucceeded">true if all panels before this one have been saved</param>
        /// <returns>always true</returns>
        public bool SaveDataChanges(bool allPanelsBeforeSucceeded)
        {
            // Nothing is written unless an edit set Dirty, so opening and closing the dialog
            // leaves the instrument file untouched.
            if (Dirty)
            {
                // Hands the edited list to the instrument before saving it to file.
                Instrument.TemperatureStandardsList = ModifiedList;
                Instrument.SaveTempStandardTableToFile();
            }
            // Returns true whether or not anything was saved.
            return true;
        }

        public bool Validate()
        {
            return true;
        }

        public void Dump()
        {
            // no need to dump all the data, since its not complex
        }
    }
}

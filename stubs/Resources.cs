// Stand-in for the host's thermal resource assembly: the strings that this library reads, in
// English, and a blank placeholder for the page's header picture.
using System.Drawing;

namespace CalroVex.ThermalResources.Properties
{
    /// <summary>
    /// Localized strings and images.
    /// </summary>
    public static class Resources
    {
        public static string NewStandard => "New Standard";
        public static string BadStandardNameTitle => "Standard Name";
        public static string DuplicateStandardName => "A standard with this name already exists. Choose another name.";
        public static string TempStandards => "Temperature Standards";
        public static string TemperatureCalibrationStandards => "Temperature Calibration Standards";
        public static string CuriePoint => "Curie Point";
        public static string MeltPoint => "Melt Point";
        public static string OptionDSCStandards_fillRow_Default__ => "Default: ";
        public static string OptionDSCStandards_fillRow_Delete => "Delete";
        public static string OptionDSCStandards_fillRow_Reset => "Reset";
        public static string mg => "mg";
        public static string ResultsLogSampleReloaded => "Sample information reloaded from the experiment.";
        public static string CalFactory_SaveOk => "{0} calibration saved to {1}.";
        public static string CalFactory_SaveFailed => "{0} calibration could not be saved to {1}.";
        public static string CalFactory_SaveException => "{0} calibration could not be saved: its name is not a valid file name.";
        public static string CalibrationAlreadyApplied => "This calibration has already been applied.";
        public static string SerialNumberOnInstrumentDoesNotMatchDataFile2 => "The serial number of the instrument does not match the one in the data file.";
        public static string CalibrationWarning => "Calibration Warning";
        public static string CalibrationContainsBadData => "The calibration contains bad data and cannot be applied.";
        public static string ApplyCalibrationQuestion => "Apply the calibration anyway?";
        public static Image Computer => new Bitmap(32, 32);
    }
}

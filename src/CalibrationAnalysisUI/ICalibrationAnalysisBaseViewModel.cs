/*
 * Declares what a calibration analysis view model offers its view, with property-change
 * notifications. It holds the analysis mode, calibration summaries, instrument plugin, results
 * document and application service it works with. It also has operations to run an automatic
 * calibration and to build, save and push a calibration file. CanApply returns a bool and gives
 * its cause as a MercuryTransformationErrors code and a text reason.
 */
namespace CalroVex.Mercury.GeneralUI.CalibrationAnalysisUI
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Input;

    using CalroVex.CommonComponents.ResultsHandler;
    using CalroVex.InstrumentSupport;
    using CalroVex.Mercury.General;
    using CalroVex.MercuryCommonApplicationService;
    using CalroVex.MercuryCommonCalibrationService;
    using CalroVex.ThermalCommon.Calibration;

    ///<summary>
    /// Serves as base view model for viewing mercury calibration.
    ///</summary>
    public interface ICalibrationAnalysisBaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets Analysis Mode.
        /// </summary>
        AutoCalAction AnalysisMode { get; set; }

        /// <summary>
        /// Getter for getting the Results
        /// </summary>
        List<ICalibrationSummaryBase> CalibrationSummaries { get; set; }

        TriosMercuryCommonInstrument TriosMercuryCommonPlugin { get; set; }
        IResultsDoc AnalysisDocument { get; set; }
        IApplicationService ApplicationService { get; set; }

        string Title { get; set; }

        bool PushCalibration();

        bool DoAutoCal(AutoCalAction autoMode);

        /// <summary>
        /// Returns success as a bool and passes back the built file's full path through the out
        /// parameter.
        /// </summary>
        bool BuildCalibrationFile(out string fullPathName);

        bool SaveCalibrationFile(IMercuryInstrument _mercuryInstrument, string fileNameNew, IResultsDoc doc, string calTypeStr);

        ICommand ApplyCommand { get; set; }

        bool CanApply(out MercuryTransformationErrors error, out string reason);

        ICommand GoToCommand { get; }

        bool AppliedPressed { get; set; }

        bool HasBadValues { get; }

        bool CalIsApplied { get; }
    }

    /// <summary>
    /// These are the codes CanApply passes back through its error out parameter; None has value
    /// zero, so it is also this enum's default value.
    /// </summary>
    public enum MercuryTransformationErrors
    {
        None = 0,
        NoData = 1,
        NoOffset = 2,
        SerialNumberMismatch = 3,
        MissingDependantCalibration = 4,
        DependantCalibrationMisMatchWithFile = 5,
        FailedAnalysis = 6,
        ValueOutOfRange = 7,
        CalAlreadyApplied = 8
    }
}

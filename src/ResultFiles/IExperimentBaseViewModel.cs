namespace CalroVex.Mercury.GeneralUI.ResultFiles
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows.Input;
    using CalroVex.InstrumentSupport;
    using CalroVex.Mercury.General;
    using CalroVex.MercuryCommonApplicationService;
    using CalroVex.MercuryCommonTestService;

    /// <summary>
    /// Interface defining callbacks from the Experiment View Model View.
    /// </summary>
    public interface IExperimentBaseViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Getter for the results file that contains information that is being viewed.
        /// </summary>
        ResultsFileMercury Results { get; }

        /// <summary>
        /// Getter and setter for the Test.
        /// </summary>
        ITest Test { get; set; }

        /// <summary>
        /// Getter and setter for the current segment collection.
        /// </summary>
        ObservableCollection<ISegment> CurrentSegmentCollection { get; set; }

        /// <summary>
        /// Getter and setter for the pan type.
        /// </summary>
        string PanType { get; set; }

        /// <summary>
        /// Getter for the test mode list.
        /// </summary>
        List<KeyValuePair<MercuryTestMode, string>> TestModeList { get; }

        /// <summary>
        /// Getter for the mass unit.
        /// </summary>
        string MassUnit { get; }

        /// <summary>
        /// Getter for the Instrument model being used.
        /// </summary>
        InstrumentModels InstrumentModel { get; }

        /// <summary>
        /// Get and Set the Sample Mass Scalar.
        /// </summary>
        double SampleMassScalar { get; set; }

        /// <summary>
        /// Gets and Sets the Sample Name Scalar.
        /// </summary>
        string SampleNameScalar { get; set; }

        /// <summary>
        /// Gets and Sets the Operator Scalar.
        /// </summary>
        string OperatorScalar { get; set; }

        /// <summary>
        /// Gets and Sets the Project Scalar.
        /// </summary>
        string ProjectScalar { get; set; }

        /// <summary>
        /// Gets and Sets the Comments Scalar.
        /// </summary>
        string CommentsScalar { get; set; }

        /// <summary>
        /// Getter and Setter for the reset sample button command.
        /// </summary>
        ICommand ResetSampleMassCommand { get; set; }

        /// <summary>
        /// Will reset the Scalars to their original experiment value.
        /// </summary>
        /// <param name="o"> The Window to close after resetting Scalars</param>
        void OnResetSample(object o);

        /// <summary>
        /// Getter for the scalar checker.
        /// </summary>
        bool ScalarsAreOriginal { get; }

        /// <summary>
        /// Getter for cal set name.
        /// </summary>
        string CalSetNameScalar { get; }

        /// <summary>
        /// Command for copying Segments
        /// </summary>
        ICommand CopySegments { get; }

        /// <summary>
        /// Command for copying Sample
        /// </summary>
        ICommand CopySample { get; }

        /// <summary>
        /// Command for copying Sample And Segments
        /// </summary>
        ICommand CopySampleAndSegments { get; }

        /// <summary>
        /// Property to see if can copy segments.
        /// </summary>
        bool CanCopySegments { get; }

        /// <summary>
        /// API to know whether an experiment is running.
        /// </summary>
        bool NotRunning { get; }
    }
}

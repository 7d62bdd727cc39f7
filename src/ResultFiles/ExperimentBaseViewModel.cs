/*
 * Base view model for an open results document: on construction it takes the test from the results
 * file, fills gas names into any blended gas flow segments from instrument records, exposes the
 * procedure's segments and subscribes one handler to both document and scalar pool change events.
 * Sample scalars read and write the results file's SampleThermal object and notify
 * ScalarsAreOriginal, which compares them with the test's saved values and drives the reset
 * command. Copy commands put sample text from a subclass-supplied helper and numbered segment text
 * on the clipboard. Dispose removes both event subscriptions and disposes the owned test.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using CalroVex.CommonComponents.General;
using CalroVex.CommonComponents.ResultsHandler;
using CalroVex.InstrumentMercuryTypes.Actions.Commands.BlendingGDM;
using CalroVex.InstrumentMercuryTypes.Actions.Commands.GDM;
using CalroVex.InstrumentSupport;
using CalroVex.Mercury.General;
using CalroVex.MercuryCommonApplicationService;
using CalroVex.MercuryCommonTestService;
using CalroVex.MercuryCommonTestService.Model;
using CalroVex.PrismUtility;
using CalroVex.ThermalCommon;
using CalroVex.ThermalResources.Properties;
using CalroVex.Utils;
using CalroVex.Utils.MainApp;

namespace CalroVex.Mercury.GeneralUI.ResultFiles
{
    public abstract class ExperimentBaseViewModel : IExperimentBaseViewModel, INotifyPropertyChanged, IDisposable
    {
        #region Members

        /// <summary>
        /// Null until the constructor finds a test; null or empty disables segment copying and
        /// gives empty segment text.
        /// </summary>
        private ObservableCollection<ISegment> _currentSegmentCollection;

        private string _panType;

        /// <summary>
        /// Owned by this view model: the Test setter disposes whatever it held before taking a new
        /// value.
        /// </summary>
        private ITest _test;

        #endregion //Members

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="doc"></param>
        protected ExperimentBaseViewModel(IAppDoc doc)
        {
            // Must be set first, because Results, and so every step below, is derived from Doc.
            Doc = doc;
            CurrentSegmentCollection = null;
            // Doc is expected to implement IResults with a ResultsFileMercury; otherwise Results
            // is null and this line throws.
            Test = Results.TestObject;

            if (Test != null)
            {
                PanType = Test.SelectedPanType.UserDescription;
                // The query is lazy, so Any and the foreach each walk the segments again.
                var list = Test.Procedure.Segments.Where(x => x.Type == Enums.SegmentType.BlendedGasFlow);
                if (list.Any())
                {
                    // Each channel's gas type is read once and applied to every blended segment; a
                    // channel with no matching record gives None.
                    var sourceOneSampleGasType = GetGasType(BlendingChannelSelectionEnum.SourceOne);
                    var sourceTwoSampleGasType = GetGasType(BlendingChannelSelectionEnum.SourceTwo);
                    var gasThreeType = GetGasType(BlendingChannelSelectionEnum.GasThree);
                    var gasFourType = GetGasType(BlendingChannelSelectionEnum.GasFour);
                    // Every segment of type BlendedGasFlow is cast to BlendedGasFlowSegment, so a
                    // segment of that type in any other class would throw here.
                    foreach (var blendedGasFlowSegment in list)
                    {
                        ((BlendedGasFlowSegment)blendedGasFlowSegment).UpdateGasStrings(sourceOneSampleGasType,
                            sourceTwoSampleGasType, gasThreeType, gasFourType);
                    }
                }
                // Assigns the test's own collection reference, so later changes to the procedure's
                // segments show in the view and in copied text.
                CurrentSegmentCollection = Test.Procedure.Segments;
            }

            // Each command ignores its argument; none supplies a can-execute check.
            CopySegments = new StrongDelegateCommand<object>(OnSegmentsCopy);
            CopySample = new StrongDelegateCommand<object>(OnSampleCopy);
            CopySampleAndSegments = new StrongDelegateCommand<object>(OnSampleSegmentCopy);
            ResetSampleMassCommand = new StrongDelegateCommand<object>(OnResetSample);

            ((IAppDocEx)Doc).Events.OnChanged += OnChanged;
            // The document and the scalar pool feed the same handler, and Dispose removes both
            // subscriptions.
            Results.ScalarPool.Events.OnChanged += OnChanged;
        }

        #endregion //Constructor

        #region Methods
        /// <summary>
        /// Finds the first MercuryGetRecord whose Substatus matches the channel, drops the first
        /// four bytes of its data, parses the rest with the results' protocol version into that
        /// channel's response type and returns its gas field; no record, or a channel outside the
        /// four cases, returns None.
        /// </summary>
        private MercurySourceTwoGasType GetGasType(BlendingChannelSelectionEnum channel)
        {
            Exception exception;
            // The record list is rebuilt on every call, so the constructor scans Records once per
            // channel, four times in all.
            var records = Results.Records
                .OfType<MercuryGetRecord>()
                .ToList();

            switch (channel)
            {
                case BlendingChannelSelectionEnum.SourceOne:
                    var sourceOneGasResponse = new MercuryGDMGetSourceOneGasResponse();
                    var sourceOneRecord = records.FirstOrDefault(x => x.Substatus == 0x100800A);
                    if (sourceOneRecord != null)
                    {
                        // Example: a record with 10 data bytes gives GetRange(4, 6), bytes 4
                        // through 9; data shorter than four bytes makes GetRange throw.
                        sourceOneGasResponse.FromBinary(sourceOneRecord.Data.GetRange(4, (sourceOneRecord.Data.Count() - 4)),
                            Results.InstrumentProtocolVersion, out exception);
                        return sourceOneGasResponse.SourceOneSampleGas;
                    }
                    return MercurySourceTwoGasType.None;
                case BlendingChannelSelectionEnum.SourceTwo:
                    var sourceTwoGasResponse = new MercuryGDMGetSourceTwoGasTypeResponse();
                    var sourceTwoRecord = records.FirstOrDefault(x => x.Substatus == 0x1008008);
                    if (sourceTwoRecord != null)
                    {
                        sourceTwoGasResponse.FromBinary(sourceTwoRecord.Data.GetRange(4, (sourceTwoRecord.Data.Count() - 4)),
                            Results.InstrumentProtocolVersion, out exception);
                        return sourceTwoGasResponse.SourceTwoSampleGas;
                    }
                    return MercurySourceTwoGasType.None;
                case BlendingChannelSelectionEnum.GasThree:
                    var gasThreeResponse = new MercuryBlendingGDMGetGas3TypeResponse();
                    var gasThreeRecord = records.FirstOrDefault(x => x.Substatus == 0x3007003);
                    if (gasThreeRecord != null)
                    {
                        gasThreeResponse.FromBinary(gasThreeRecord.Data.GetRange(4, (gasThreeRecord.Data.Count() - 4)),
                            Results.InstrumentProtocolVersion, out exception);
                        return gasThreeResponse.GasType;
                    }
                    return MercurySourceTwoGasType.None;
                case BlendingChannelSelectionEnum.GasFour:
                    var gasFourResponse = new MercuryBlendingGDMGetGas4TypeResponse();
                    var gasFourRecord = records.FirstOrDefault(x => x.Substatus == 0x3007004);
                    if (gasFourRecord != null)
                    {
                        gasFourResponse.FromBinary(gasFourRecord.Data.GetRange(4, (gasFourRecord.Data.Count() - 4)),
                            Results.InstrumentProtocolVersion, out exception);
                        return gasFourResponse.GasType;
                    }
                    return MercurySourceTwoGasType.None;
                default:
                    return MercurySourceTwoGasType.None;
            }
        }

        
        /// <summary>
        /// Every non-null entry in the batch is checked on its own, so one batch can raise a
        /// NotRunning notification and also several ScalarChanged calls.
        /// </summary>
        private void OnChanged(object sender, MultipleEventArgs multipleEventArgs)
        {
            for (int i = 0; i < multipleEventArgs.Count; i++)
            {
                if (multipleEventArgs[i] != null)
                {
                    if (multipleEventArgs[i] is ResultsDocRunningStateChangedEventArgs)
                    {
                        OnPropertyChanged(nameof(NotRunning));
                    }

                    if (multipleEventArgs[i] is ScalarChangedEventArgs)
                    {
                        var args = multipleEventArgs[i] as ScalarChangedEventArgs;
                        if (args != null) ScalarChanged(args.ScalarId);
                    }
                }
            }
        }

        /// <summary>
        /// Hook for subclasses, called once for each changed scalar's id; the base does nothing.
        /// </summary>
        protected virtual void ScalarChanged(Guid scalarId)
        {
        }

        /// <summary>
        /// Builds one string of sample text then segment text, each followed by a line break, so
        /// both land on the clipboard together.
        /// </summary>
        private void OnSampleSegmentCopy(object args)
        {
            var clipboardString = new StringBuilder();

            IPrintSampleText printHelper = GetPrintHelper(Doc);

            clipboardString.AppendLine(printHelper.GetSampleText());

            clipboardString.AppendLine(RetrieveSegmentText());

            Clipboard.SetText(clipboardString.ToString());
        }

        private void OnSampleCopy(object args)
        {
            IPrintSampleText printHelper = GetPrintHelper(Doc);

            Clipboard.SetText(printHelper.GetSampleText());
        }

        private void OnSegmentsCopy(object args)
        {
            Clipboard.SetText(RetrieveSegmentText());
        }

        /// <summary>
        /// Numbers segments from 1 with a tab: segments A and B give "1.\tA" and "2.\tB" on
        /// separate lines; a null or empty collection gives an empty string.
        /// </summary>
        protected virtual string RetrieveSegmentText()
        {
            var segmentString = new StringBuilder();

            if (_currentSegmentCollection != null && _currentSegmentCollection.Count > 0)
            {
                for (int i = 0; i < CurrentSegmentCollection.Count; i++)
                {
                    segmentString.AppendLine(string.Format("{0}.\t{1}", i + 1,
                                                 _currentSegmentCollection[i].AsString));
                }
            }

            return segmentString.ToString();
        }
        #endregion

        #region Abstract Methods
        /// <summary>
        /// Subclasses supply the helper that formats the sample text used by both sample copy
        /// commands.
        /// </summary>
        protected abstract IPrintSampleText GetPrintHelper(IAppDoc doc);
        #endregion //Abstract Methods

        #region Properties
        public IAppDoc Doc { get; set; }

        /// <summary>
        /// The Results object
        /// </summary>
        public ResultsFileMercury Results
        {
            get
            {
                // Returns null when Doc is not IResults or its results are not a
                // ResultsFileMercury; most members below use the value without checking.
                if (Doc is IResults)
                    return (Doc as IResults).Results as ResultsFileMercury;

                return null;
            }
        }

        /// <summary>
        /// The test used for the results
        /// </summary>
        public ITest Test
        {
            get { return _test; }
            set
            {
                // Disposes the previous test before replacing it, so any test assigned here
                // becomes owned by this view model.
                if (_test != null)
                {
                    _test.Dispose();
                }

                _test = value;
                OnPropertyChanged(nameof(Test));
            }
        }

        /// <summary>
        /// the currentsegementcollection
        /// </summary>
        public ObservableCollection<ISegment> CurrentSegmentCollection
        {
            get { return _currentSegmentCollection; }
            set
            {
                _currentSegmentCollection = value;
                OnPropertyChanged(nameof(CurrentSegmentCollection));
            }
        }

        /// <summary>
        /// string
        /// </summary>
        public string PanType
        {
            get { return _panType; }
            set
            {
                _panType = value;
                OnPropertyChanged(nameof(PanType));
            }
        }

        /// <summary>
        /// Returns mass units in milligrams
        /// </summary>
        public string MassUnit
        {
            get { return Resources.mg; }
        }

        /// <summary>
        /// SampleSize in mg
        /// </summary>
        public virtual double SampleMassScalar
        {
            get
            {
                // Reads 0 when the sample is not a SampleThermal; the setter then stores nothing
                // but still raises both notifications.
                var sample = Results.Sample as SampleThermal;
                if (sample == null) return 0;
                
                return sample.SampleSize;
            }
            set
            {
                var sample = Results.Sample as SampleThermal;
                if (sample != null) sample.SampleSize = value;

                OnPropertyChanged(nameof(SampleMassScalar));
                // Each scalar setter also notifies ScalarsAreOriginal, since that comparison reads
                // the value just set.
                OnPropertyChanged(nameof(ScalarsAreOriginal));
            }
        }

        /// <summary>
        /// Sample Name
        /// </summary>
        public string SampleNameScalar
        {
            get
            {
                var sample = Results.Sample as SampleThermal;
                if (sample == null) return "";

                return sample.Name;
            }
            set
            {
                var sample = Results.Sample as SampleThermal;
                if (sample != null) sample.Name = value;

                OnPropertyChanged(nameof(SampleNameScalar));
                OnPropertyChanged(nameof(ScalarsAreOriginal));
            }
        }

        /// <summary>
        /// Operator
        /// </summary>
        public string OperatorScalar
        {
            get
            {
                var sample = Results.Sample as SampleThermal;
                if (sample == null) return "";

                return sample.Operator;
            }
            set
            {
                var sample = Results.Sample as SampleThermal;
                if (sample != null) sample.Operator = value;

                OnPropertyChanged(nameof(OperatorScalar));
                OnPropertyChanged(nameof(ScalarsAreOriginal));
            }
        }

        /// <summary>
        /// Project
        /// </summary>
        public string ProjectScalar
        {
            get
            {
                var sample = Results.Sample as SampleThermal;
                if (sample == null) return "";

                return sample.Project;
            }
            set
            {
                var sample = Results.Sample as SampleThermal;
                if (sample != null) sample.Project = value;

                OnPropertyChanged(nameof(ProjectScalar));
                OnPropertyChanged(nameof(ScalarsAreOriginal));
            }
        }

        /// <summary>
        /// Comments
        /// </summary>
        public string CommentsScalar
        {
            get
            {
                var sample = Results.Sample as SampleThermal;
                if (sample == null) return "";

                return sample.Notes;
            }
            set
            {
                var sample = Results.Sample as SampleThermal;
                if (sample != null) sample.Notes = value;

                OnPropertyChanged(nameof(CommentsScalar));
                OnPropertyChanged(nameof(ScalarsAreOriginal));
            }
        }

        /// <summary>
        /// Revert back to original sample data
        /// </summary>
        /// <param name="o"></param>
        public virtual void OnResetSample(object o)
        {
            // Does nothing without a test; otherwise writes one reload record to the results log,
            // turns comment suppression on while the name, project, operator and comments are set
            // back to the test's values, then turns it off again; sample mass is not set here.
            if (Results.TestObject == null) return;

            (Results.Doc as IHasResultsLog).AddResultsLogRecord((byte)1, 12039, Resources.ResultsLogSampleReloaded, string.Empty);
            (Results.Doc as IHasResultsLog).ResultsLog.SuppressComment = true;

            //Update Current Data
            SampleNameScalar = Results.TestObject.SampleName;
            ProjectScalar = Results.TestObject.Project;
            OperatorScalar = Results.TestObject.Operator;
            CommentsScalar = Results.TestObject.Comments;

            (Results.Doc as IHasResultsLog).ResultsLog.SuppressComment = false;
        }

        /// <summary>
        /// resetsample
        /// </summary>
        public ICommand ResetSampleMassCommand { get; set; }

        /// <summary>
        /// Are the saved fields unchanged
        /// </summary>
        public virtual bool ScalarsAreOriginal
        {
            get
            {
                // False without a test; otherwise true only when all four text scalars equal the
                // test's saved values, with sample mass not compared.
                if (Results.TestObject == null) return false;
                return SampleNameScalar == Results.TestObject.SampleName
                       && ProjectScalar == Results.TestObject.Project
                       && CommentsScalar == Results.TestObject.Comments
                       && OperatorScalar == Results.TestObject.Operator;
            }
        }

        /// <summary>
        /// Return the name of the cal set configuration
        /// </summary>
        public string CalSetNameScalar
        {
            get
            {
                // Gives "Unknown" when the pool holds no cal set scalar rather than failing on the
                // lookup.
                if (!Results.ScalarPool.ContainsScalar(ThermalScalarIds.CalSetId))
                    return "Unknown";
                return Results.ScalarPool[ThermalScalarIds.CalSetId].GetString();
            }
        }

        public InstrumentModels InstrumentModel
        {
            get
            {
                try
                {
                    // Parses the metadata value by enum member name, case-sensitively; any
                    // exception while reading or parsing it is logged and the model falls back to
                    // THERMAL.
                    return (InstrumentModels)Enum.Parse(typeof(InstrumentModels), Results.Metadata["instrumenttype"]);
                }
                catch (Exception e)
                {
                    MainAppNotify.NotifyNoDialogDebug($"Failed to parse instrumenttype to a InstrumentModelsEnum: {e.Message}");
                    return InstrumentModels.THERMAL;
                }
            }
        }

        /// <summary>
        /// Is the current user a service user
        /// </summary>
        public bool IsServiceUser
        {
            // A user level whose numeric value is 2 or less counts as a service user.
            get { return (int)App.UserLevel <= 2; }
        }

        /// <summary>
        /// The copy segments command.
        /// </summary>
        public ICommand CopySegments { get; private set; }

        /// <summary>
        /// The copy sample info command
        /// </summary>
        public ICommand CopySample { get; private set; }

        /// <summary>
        /// The copy sample and segments command.
        /// </summary>
        public ICommand CopySampleAndSegments { get; private set; }

        /// <summary>
        /// returns true if there are segments to copy
        /// </summary>
        public virtual bool CanCopySegments
        {
            // Uses the same test as RetrieveSegmentText, so it is true exactly when that method
            // would return text.
            get { return _currentSegmentCollection != null && _currentSegmentCollection.Count > 0; }
        }

        /// <summary>
        /// returns true if running is false
        /// </summary>
        public bool NotRunning
        {
            // OnChanged re-raises this when the document reports a running state change, so
            // bindings refresh without polling.
            get { return !((IAppDocEx)Doc).IsRunning; }
        }

        /// <summary>
        /// A list of test modes for DSC Results Files
        /// Key Item The actual TestType Enum
        /// Value Item A User Readable TestType Enum
        /// </summary>
        public abstract List<KeyValuePair<MercuryTestMode, string>> TestModeList { get; }

        #endregion //Properties

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion //Events

        #region Methods

        /// <summary>
        /// When a Notifying Property Changes
        /// </summary>
        /// <param name="propertyName"></param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps a handler removed between the check and the
            // call from leaving it null.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual void Dispose()
        {
            if (((IAppDocEx)Doc).Events.OnChanged != null)
            {
                ((IAppDocEx)Doc).Events.OnChanged -= OnChanged;
            }

            // Results can be null here, so the null-conditional skips the scalar pool unsubscribe
            // in that case.
            if (Results?.ScalarPool.Events.OnChanged != null)
            {
                Results.ScalarPool.Events.OnChanged -= OnChanged;
            }

            // Setting null disposes the current test through the setter and raises a Test
            // notification.
            Test = null;
        }

        #endregion //Methods
    }
}

/*
 * Exercises a calibration analysis view model on a results document of a DSC3 instrument. It
 * covers applying calibration summaries to the instrument, saving them as a calibration file, auto
 * calibration, print placeholders and the graph views it opens for each kind of analysis. xUnit
 * builds a new instance per test, so the constructor gives each test fresh state: a device with
 * serial SN/7, an application service that answers questions as set, a results file with one
 * summary and one eleven-point zone, and a document whose file lies in the temporary folder. Tests
 * change the transducer serial scalar or the device's connection to reach other branches. They
 * wait on the shared notification list for messages the view model posts, and Dispose deletes
 * whatever file the document finally names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using CalroVex.CommonComponents.Analysis;
using CalroVex.CommonComponents.Analysis.Models;
using CalroVex.CommonComponents.Analysis.Models.Thermal2;
using CalroVex.CommonComponents.General;
using CalroVex.CommonComponents.ResultsHandler;
using CalroVex.CommonComponents.ResultsHandler.InstrumentGeneral;
using CalroVex.InstrumentSupport;
using CalroVex.Mercury.General;
using CalroVex.Mercury.GeneralUI.CalibrationAnalysisUI;
using CalroVex.MercuryCommonApplicationService;
using CalroVex.MercuryCommonCalibrationService;
using CalroVex.PublicInterfaces.Utils.Enums;
using CalroVex.SystemWindowsForms;
using CalroVex.ThermalCommon;
using CalroVex.ThermalCommon.Calibration;
using CalroVex.ThermalResources.Properties;
using CalroVex.Utils;
using Xunit;

namespace CalroVex.Mercury.GeneralUI.Tests
{
    /// <summary>
    /// Plays the host: opens a calibration analysis document of an instrument and makes a derived
    /// view model on it.
    /// </summary>
    public class CalibrationViewModelTests : IDisposable
    {
        /// <summary>
        /// Makes the protected Show methods of the base view model callable from the tests; each
        /// wrapper hides the base method with new and passes its arguments straight on.
        /// </summary>
        private sealed class CalibrationViewModel : CalibrationAnalysisBaseViewModel
        {
            public CalibrationViewModel(IAppDoc doc) : base(doc)
            {
            }

            public int AnalysisChanges { get; private set; }

            public new void ShowExperiment(Guid x, Guid y, Guid procedureId, double left, double right, PeakIntegrationBaseline baseline)
            {
                base.ShowExperiment(x, y, procedureId, left, right, baseline);
            }

            public new void ShowOnsetExperiment(Guid x, Guid y, Guid procedureId, double left, double right, bool useMinForRightLimit)
            {
                base.ShowOnsetExperiment(x, y, procedureId, left, right, useMinForRightLimit);
            }

            public new void ShowSignalMinExperiment(Guid x, Guid y, Guid procedureId, double left, double right)
            {
                base.ShowSignalMinExperiment(x, y, procedureId, left, right);
            }

            public new void ShowTGAOnsetExperiment(Guid x, Guid y, Guid procedureId, double left, double right)
            {
                base.ShowTGAOnsetExperiment(x, y, procedureId, left, right);
            }

            public new void ShowPolynomialExperiment(Guid x, Guid y, ResultsZone zone)
            {
                base.ShowPolynomialExperiment(x, y, zone);
            }

            /// <summary>
            /// Replaces the base handler without calling it, so a test can count how often an
            /// analysis model changed state; the count stays 0 when no model is made.
            /// </summary>
            protected override void OnCalibrationAnalysisChng(object sender, AnalysisModelStateChangedEventArgs e)
            {
                AnalysisChanges++;
            }
        }

        /// <summary>
        /// Answers the instrument's questions as told, and keeps the buttons it was asked with.
        /// </summary>
        private sealed class AnsweringService : IApplicationService
        {
            public DialogResult Answer { get; set; } = DialogResult.No;
            /// <summary>
            /// Every call adds its buttons here, so an empty list means the view model asked
            /// nothing, and a single YesNo entry means it asked one yes-or-no question.
            /// </summary>
            public List<MessageBoxButtons> Asked { get; } = new List<MessageBoxButtons>();

            /// <summary>
            /// Title, text, icon and details are ignored; only the buttons are kept and the preset
            /// Answer is returned.
            /// </summary>
            public DialogResult PostTAMessageBox(string title, string text, MessageBoxButtons buttons, MessageBoxIcon icon, string details)
            {
                Asked.Add(buttons);
                return Answer;
            }
        }

        /// <summary>
        /// A document of the host whose graph views hand back no analysis model: each look at its
        /// views finds such a view last.
        /// </summary>
        private sealed class RefusingViewsDoc : IResultsDoc
        {
            /// <summary>
            /// CreateAndInitializeAnalysis returns null for any model, which is the case where the
            /// view model must add no analysis and raise no change.
            /// </summary>
            private sealed class RefusingView : IAnalyseableView
            {
                public bool UseUIThreadForNextAnalysis { get; set; }

                public AnalysisModel CreateAndInitializeAnalysis(AnalysisModel model)
                {
                    return null;
                }

                public void AcceptAnalysis()
                {
                }

                public void ExecuteCommand(string command)
                {
                }
            }

            public RefusingViewsDoc(ResultsFile results, IInstrument instrument)
            {
                Results = results;
                Instrument = instrument;
            }

            public ResultsFile Results { get; }
            public IInstrument Instrument { get; }
            public string FileName { get; set; }
            /// <summary>
            /// Builds a new list with a new view on each get, so nothing the view model adds is
            /// kept and Last() always finds a refusing view.
            /// </summary>
            public List<object> PhysicalViews => new List<object> { new RefusingView() };

            public bool Save()
            {
                return false;
            }
        }

        /// <summary>
        /// Ids of the x and y columns in the zone's matrix; the Show tests pass them as the axes
        /// and check them on the view.
        /// </summary>
        private readonly Guid _x = Guid.NewGuid();
        private readonly Guid _y = Guid.NewGuid();
        /// <summary>
        /// A random suffix keeps the temp file and the saved calibration file of one test from
        /// clashing with those of another run.
        /// </summary>
        private readonly string _name = "Indium " + Guid.NewGuid().ToString("N");
        private readonly AnsweringService _service = new AnsweringService();
        /// <summary>
        /// This serial matches the transducer serial scalar set in the constructor; tests set the
        /// scalar to SN/8 to make them differ.
        /// </summary>
        private readonly MercuryInstrument _device = new MercuryInstrument(InstrumentType.DSC3) { SerialNumber = "SN/7" };
        private readonly TriosMercuryCommonInstrument _instrument = new TriosMercuryCommonInstrument(InstrumentType.DSC3, "none");
        private readonly ResultsFileMercuryCalAnalysis _results = new ResultsFileMercuryCalAnalysis();
        private readonly ResultsZone _zone = new ResultsZone { ProcedureId = Guid.NewGuid() };
        private readonly ResultsDoc _doc;

        public CalibrationViewModelTests()
        {
            // The device and the answering service must be attached before the document and view
            // models are made, because applying reads the device's connection and serial and asks
            // questions through the service.
            _instrument.TheMercuryInstrument = _device;
            _instrument.TheApplicationService = _service;
            // The print test reads these fields back through the placeholders, and Name is
            // expected to be replaced by the document name while the calibration is not applied.
            _results.AnalysisSummaries.Add(new CalibrationSummary { Name = "Run", Description = "Indium melt", InstrumentSerial = "SN/7", LowerTemp = 140, UpperTemp = 170.5, HeatingRate = 10, PanType = 0, GasType = "Nitrogen", LocalizedType = "Cell constant" });
            SetScalar(ThermalScalarIds.TransducerSerialNumber, "SN/7");
            // Over x from 1 to 9, y has its minimum 1 at x = 3 and its maximum 9 at x = 7; the
            // onset and signal minimum tests rely on these two points.
            _zone.Matrix[_x] = new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
            _zone.Matrix[_y] = new double[] { 5, 4, 3, 1, 2, 6, 7, 9, 8, 4, 0 };
            // The polynomial test expects its step to have 3 terms, which matches the number after
            // the comma here.
            _zone.Comments.Add("Polynomial,3");
            _results.Zones.Add(_zone);
            // The file name has no extension and lies in the temp folder; after a successful apply
            // the document is expected to point at a .tri file in the calibration folder instead.
            _doc = new ResultsDoc(_results, _instrument, Path.Combine(Path.GetTempPath(), _name));
        }

        public void Dispose()
        {
            // Uses the document's current file name, so after an apply it removes the saved
            // calibration file, not the temp name.
            if (File.Exists(_doc.FileName))
            {
                File.Delete(_doc.FileName);
            }
        }

        /// <summary>
        /// The scalar pool indexer is only used after the id is in the main bucket, so a missing id
        /// is added first; setting an existing one just overwrites its value.
        /// </summary>
        private void SetScalar(Guid id, object value)
        {
            if (!_results.ScalarPool.ContainsScalar(id))
            {
                _results.ScalarPool.MainBucket.Add(id);
            }
            _results.ScalarPool[id].SetValue(value);
        }

        /// <summary>
        /// Polls up to 100 times with 50 ms pauses, about five seconds, for a notification matching
        /// the test. Only entries after index from are searched, so messages from earlier steps or
        /// tests cannot match. The list is read under its own lock, and null comes back on timeout,
        /// so Assert.NotNull fails.
        /// </summary>
        private static Tuple<NotificationLevel, int, string> WaitForNotification(int from, Func<Tuple<NotificationLevel, int, string>, bool> match)
        {
            for (int wait = 0; wait < 100; wait++)
            {
                lock (MainAppNotify.Notifications)
                {
                    var found = MainAppNotify.Notifications.Skip(from).FirstOrDefault(match);
                    if (found != null)
                    {
                        return found;
                    }
                }
                Thread.Sleep(50);
            }
            return null;
        }

        /// <summary>
        /// Casts to GraphView, so this is only for documents whose views are graph views; with no
        /// argument it reads the test's own document.
        /// </summary>
        private GraphView LastView(ResultsDoc doc = null)
        {
            return (GraphView)(doc ?? _doc).PhysicalViews.Last();
        }

        /// <summary>
        /// A plain results file, not a calibration analysis one, is expected to give a Go to
        /// command but no Apply command and no summaries.
        /// </summary>
        [Fact]
        public void ADocumentThatIsNoCalibrationAnalysisGetsOnlyGoTo()
        {
            var viewModel = new CalibrationViewModel(new ResultsDoc(new ResultsFileMercury(), _instrument, _name));

            Assert.NotNull(viewModel.GoToCommand);
            Assert.Null(viewModel.ApplyCommand);
            Assert.Null(viewModel.CalibrationSummaries);
        }

        [Fact]
        public void OpensNamingTheSummariesAfterTheDocumentUnlessApplied()
        {
            var viewModel = new CalibrationViewModel(_doc);
            Assert.Equal(_name, Assert.Single(viewModel.CalibrationSummaries).Name);
            Assert.False(viewModel.CalIsApplied);
            Assert.True(viewModel.ApplyCommand.CanExecute(null));

            // Apply is expected to be enabled only while the device is connected and Apply has not
            // been pressed yet.
            _device.IsConnected = false;
            Assert.False(viewModel.ApplyCommand.CanExecute(null));
            _device.IsConnected = true;
            viewModel.AppliedPressed = true;
            Assert.False(viewModel.ApplyCommand.CanExecute(null));

            // Restores the name in case the first view model renamed the shared summary, so the
            // check below shows that an applied document keeps its own names.
            _results.CalIsApplied = true;
            _results.AnalysisSummaries[0].Name = "Run";
            var applied = new CalibrationViewModel(_doc);
            Assert.Equal("Run", applied.CalibrationSummaries[0].Name);
            Assert.True(applied.CalIsApplied);
            Assert.False(applied.ApplyCommand.CanExecute(null));
        }

        [Fact]
        public void ApplyHandsTheSummariesToTheInstrumentAndSavesTheDocumentInTheCalibrationFolder()
        {
            var viewModel = new CalibrationViewModel(_doc);
            int changes = 0;
            viewModel.ApplyCommand.CanExecuteChanged += (sender, e) => changes++;
            // Notifications posted before this count are skipped when waiting, so only the save
            // message of this apply can match.
            int notified = MainAppNotify.Notifications.Count;

            viewModel.ApplyCommand.Execute(null);

            // The serials match, so no question may be asked before applying.
            Assert.Empty(_service.Asked);
            Assert.Equal(viewModel.CalibrationSummaries, _instrument.Calibration);
            Assert.IsType<DateTime>(_results.ScalarPool[ScalarIds.RunDateTime].Value);
            Assert.True(viewModel.CalIsApplied);
            Assert.True(_results.CalIsApplied);
            Assert.False(viewModel.ApplyCommand.CanExecute(null));
            // The command must tell listeners its state changed, or a bound button would stay
            // enabled after applying.
            Assert.True(changes > 0);

            Assert.Equal(_name + ".tri", Path.GetFileName(_doc.FileName));
            Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), _doc.FileName);
            // The serial SN/7 is expected to appear as the folder SN7, without the slash, under a
            // DSC3 calibration documents folder.
            Assert.Contains(@"\DSC3\CalibrationDocs\SN7", _doc.FileName);
            Assert.True(File.Exists(_doc.FileName));
            Assert.NotNull(WaitForNotification(notified, x => x.Item1 == NotificationLevel.Event && x.Item3 == string.Format(Resources.CalFactory_SaveOk, "Cell constant", _doc.FileName)));
        }

        [Theory]
        [InlineData(DialogResult.No)]
        [InlineData(DialogResult.Yes)]
        public void ASerialNumberMismatchAsksBeforeApplying(DialogResult answer)
        {
            // SN/8 differs from the device's SN/7, so applying has to ask first.
            SetScalar(ThermalScalarIds.TransducerSerialNumber, "SN/8");
            _service.Answer = answer;
            var viewModel = new CalibrationViewModel(_doc);

            viewModel.ApplyCommand.Execute(null);

            Assert.Equal(MessageBoxButtons.YesNo, Assert.Single(_service.Asked));
            Assert.Equal(answer == DialogResult.Yes, viewModel.CalIsApplied);
            Assert.Equal(answer == DialogResult.Yes, _instrument.Calibration != null);
            // After a No, nothing is applied and Apply stays enabled; after a Yes, the calibration
            // reaches the instrument and Apply is disabled.
            Assert.Equal(answer == DialogResult.No, viewModel.ApplyCommand.CanExecute(null));
        }

        [Fact]
        public void ApplyDoesNothingWhenAlreadyAppliedAndIsEnabledAgainWhenTheInstrumentRefuses()
        {
            // With the results already marked applied, Execute is expected to ask nothing and send
            // nothing, yet still set AppliedPressed.
            _results.CalIsApplied = true;
            var applied = new CalibrationViewModel(_doc);
            applied.ApplyCommand.Execute(null);
            Assert.Empty(_service.Asked);
            Assert.Null(_instrument.Calibration);
            Assert.True(applied.AppliedPressed);

            _results.CalIsApplied = false;
            var refused = new CalibrationViewModel(_doc);
            // A disconnected device refuses the calibration: nothing is applied, no file is
            // written and Apply is enabled again for another try.
            _device.IsConnected = false;
            refused.ApplyCommand.Execute(null);
            _device.IsConnected = true;
            Assert.False(refused.CalIsApplied);
            Assert.False(File.Exists(_doc.FileName));
            Assert.True(refused.ApplyCommand.CanExecute(null));
        }

        [Fact]
        public void AutoCalAppliesUnlessNoActionOrRefused()
        {
            var viewModel = new CalibrationViewModel(_doc);
            Assert.Equal(AutoCalAction.NoAction, viewModel.AnalysisMode);
            viewModel.AnalysisMode = AutoCalAction.Apply;
            Assert.Equal(AutoCalAction.Apply, viewModel.AnalysisMode);

            // NoAction applies nothing and returns false.
            Assert.False(viewModel.DoAutoCal(AutoCalAction.NoAction));
            Assert.Null(_instrument.Calibration);

            SetScalar(ThermalScalarIds.TransducerSerialNumber, "SN/8");
            int notified = MainAppNotify.Notifications.Count;
            // Under auto calibration a serial mismatch asks no question; the call returns false
            // and posts a critical notification instead.
            Assert.False(viewModel.DoAutoCal(AutoCalAction.Apply));
            Assert.Empty(_service.Asked);
            Assert.NotNull(WaitForNotification(notified, x => x.Item1 == NotificationLevel.Critical && x.Item3 == Resources.SerialNumberOnInstrumentDoesNotMatchDataFile2));

            SetScalar(ThermalScalarIds.TransducerSerialNumber, "SN/7");
            Assert.True(viewModel.DoAutoCal(AutoCalAction.Apply));
            Assert.True(viewModel.CalIsApplied);
            Assert.True(viewModel.AppliedPressed);
        }

        [Fact]
        public void ANameWithAnInvalidCharacterIsRejected()
        {
            var viewModel = new CalibrationViewModel(_doc);
            // The slash cannot be part of a file name, so building the calibration file fails with
            // an empty path and saving posts a warning.
            viewModel.CalibrationSummaries[0].Name = "Run/1";
            int notified = MainAppNotify.Notifications.Count;

            Assert.False(viewModel.BuildCalibrationFile(out string path));
            Assert.Equal("", path);
            Assert.False(viewModel.SaveCalibrationFile(_device, "", _doc, "Cell constant"));
            Assert.NotNull(WaitForNotification(notified, x => x.Item1 == NotificationLevel.WarningCancel && x.Item3 == string.Format(Resources.CalFactory_SaveException, "Cell constant")));
        }

        [Fact]
        public void AFailedSaveIsReported()
        {
            var viewModel = new CalibrationViewModel(_doc);
            // A successful build gives the path that the save will use with a .tri extension.
            Assert.True(viewModel.BuildCalibrationFile(out string path));
            string file = Path.ChangeExtension(path, "tri");
            // A folder with the file's own name makes writing the file fail, which reaches the
            // save-failed branch; the finally block removes the folder even when an assertion
            // fails.
            Directory.CreateDirectory(file);
            int notified = MainAppNotify.Notifications.Count;
            try
            {
                Assert.False(viewModel.SaveCalibrationFile(_device, "", _doc, "Cell constant"));
                Assert.NotNull(WaitForNotification(notified, x => x.Item1 == NotificationLevel.WarningCancel && x.Item3 == string.Format(Resources.CalFactory_SaveFailed, "Cell constant", file)));
            }
            finally
            {
                Directory.Delete(file);
            }
        }

        [Fact]
        public void ShowExperimentAddsAGraphViewWithAnEndsetOpenForEditing()
        {
            var viewModel = new CalibrationViewModel(_doc);

            // With a third number instead of a baseline type, the call goes to a ShowExperiment of
            // the base class. It is expected to add an endset analysis whose limits are 1, 5 and
            // 6, with glass and maximum slope tangents, open for editing.
            viewModel.ShowExperiment(_x, _y, _zone.ProcedureId, 1, 5, 6);

            var view = LastView();
            Assert.Equal(new[] { _zone.Id }, view.ZoneIds);
            Assert.Equal(_x, view.AxisDefaults[(int)AnalysisAxis.Axx]);
            Assert.Equal(_y, view.AxisDefaults[(int)AnalysisAxis.Axy2]);
            var model = Assert.Single(view.Analyses);
            var step = Assert.IsType<Endset2Step>(model.Step);
            Assert.Equal(new[] { 1.0, 5, 6 }, step.LimitParameters.Select(x => x.Value));
            Assert.Equal(TangentType.GlassTangent, step.TransitionTangentType);
            Assert.Equal(TangentType.MaximumSlope, step.EndsetTangentType);
            Assert.Equal(new[] { "AnalysisEdit" }, view.Commands);
            Assert.False(model.EditingDisabled);

            // Starting the model must reach the overridden state handler exactly once.
            model.Start();
            Assert.Equal(1, viewModel.AnalysisChanges);
        }

        [Fact]
        public void ShowExperimentOnAnotherDocumentMakesItActive()
        {
            var other = new ResultsDoc(new ResultsFileMercury(), _instrument, "other");
            var zone = new ResultsZone();
            other.Results.Zones.Add(zone);
            var viewModel = new CalibrationViewModel(_doc);

            // The extra document argument makes that document active and puts the new graph view
            // there, leaving the test's own document without views.
            viewModel.ShowExperiment(_x, _y, zone.Id, 1, 5, 6, other);

            Assert.Same(other, MainApp.App.ActiveDoc);
            Assert.Equal(new[] { zone.Id }, LastView(other).ZoneIds);
            Assert.Empty(_doc.PhysicalViews);
        }

        [Fact]
        public void AnalysesAreLockedOnceApplyWasPressed()
        {
            // Once Apply was pressed, new analyses are expected to be locked and the view offers
            // no edit command.
            var viewModel = new CalibrationViewModel(_doc) { AppliedPressed = true };

            // A baseline type instead of a third number gives peak integration; the test expects
            // sigmoidal with a second order linear baseline and onset calculation.
            viewModel.ShowExperiment(_x, _y, _zone.ProcedureId, 1, 5, PeakIntegrationBaseline.Sigmoidal);

            var view = LastView();
            Assert.True(view.Analyses.Single().EditingDisabled);
            Assert.Empty(view.Commands);
            var step = Assert.IsType<PeakIntegrationStep>(view.Analyses.Single().Step);
            Assert.Equal(PeakIntegrationBaseline.Sigmoidal, step.BaselineType);
            Assert.Equal(PeakIntegrationLinearBaseline.SecondOrder, step.LinearBaselineType);
            Assert.True(step.CalculateOnset);
            Assert.Equal(new[] { 1.0, 5 }, step.LimitParameters.Take(2).Select(x => x.Value));
        }

        [Fact]
        public void AnalysesThatTheViewRefusesAreLeftAloneOnceApplyWasPressed()
        {
            // Every Show call below meets a view that returns no model, and none of them may raise
            // a state change or throw.
            var viewModel = new CalibrationViewModel(new RefusingViewsDoc(_results, _instrument)) { AppliedPressed = true };

            viewModel.ShowExperiment(_x, _y, _zone.ProcedureId, 1, 5, 6);
            viewModel.ShowExperiment(_x, _y, _zone.ProcedureId, 1, 5, PeakIntegrationBaseline.Linear);
            viewModel.ShowOnsetExperiment(_x, _y, _zone.ProcedureId, 1, 9, true);
            viewModel.ShowSignalMinExperiment(_x, _y, _zone.ProcedureId, 1, 9);
            viewModel.ShowTGAOnsetExperiment(_x, _y, _zone.ProcedureId, 2, 8);
            viewModel.ShowPolynomialExperiment(_x, _y, _zone);

            Assert.Equal(0, viewModel.AnalysisChanges);
        }

        [Theory]
        [InlineData(true, 3)]
        [InlineData(false, 7)]
        public void OnsetEndsAtTheSignalExtremeBetweenTheLimits(bool useMinimum, double rightLimit)
        {
            var viewModel = new CalibrationViewModel(_doc);

            // Between x = 1 and 9 the minimum of y is at x = 3 and the maximum at x = 7, so the
            // right limit becomes 3 when the minimum is used and 7 when it is not.
            viewModel.ShowOnsetExperiment(_x, _y, _zone.ProcedureId, 1, 9, useMinimum);

            var step = Assert.IsType<Onset2Step>(LastView().Analyses.Single().Step);
            Assert.Equal(new[] { 1.0, rightLimit }, step.LimitParameters.Take(2).Select(x => x.Value));
            Assert.Equal(TangentType.FirstMajor, step.OnsetTangentType);
        }

        [Fact]
        public void SignalMinTgaOnsetAndPolynomialAnalysesAreShown()
        {
            var viewModel = new CalibrationViewModel(_doc);

            viewModel.ShowSignalMinExperiment(_x, _y, _zone.ProcedureId, 1, 9);
            viewModel.ShowTGAOnsetExperiment(_x, _y, _zone.ProcedureId, 2, 8);
            viewModel.ShowPolynomialExperiment(_x, _y, _zone);

            var views = _doc.PhysicalViews.Cast<GraphView>().ToList();
            Assert.Equal(3, views.Count);
            var signalMin = Assert.IsType<SignalMinModel>(views[0].Analyses.Single());
            // The signal minimum between 1 and 9 lies at x = 3, where y is 1.
            Assert.Equal(3, signalMin.Step.OutputParameters[(int)SignalMinSignal.XOfT].Value);
            Assert.Equal(new[] { 2.0, 8 }, views[1].Analyses.Single().Step.LimitParameters.Take(2).Select(x => x.Value));
            var polynomial = Assert.IsType<PolynomialStep>(views[2].Analyses.Single().Step);
            Assert.Equal(3, polynomial.NumberOfTerms);
            // The polynomial spans the whole x column, 0 to 10, since no limits are passed.
            Assert.Equal(new[] { 0.0, 10 }, polynomial.LimitParameters.Take(2).Select(x => x.Value));
            Assert.All(views, x => Assert.Equal(new[] { "AnalysisEdit" }, x.Commands));
        }

        [Fact]
        public void PrintPlaceholdersAreFilledFromTheFirstSummary()
        {
            var viewModel = new CalibrationViewModel(_doc);

            string text = viewModel.CommonPrintStringReplace("<NAME>|<DESC>|<SERIAL>|<LTEMP>|<UTEMP>|<HRATE>|<PTYPE>|<PGAS>");

            // The upper temperature is formatted with the current culture, and the pan type is
            // shown by the name MercuryPanTypes gives for 0. The name is the document name,
            // because the summary is renamed while unapplied.
            Assert.Equal(string.Join("|", _name, "Indium melt", "SN/7", "140", 170.5.ToString(CultureInfo.CurrentCulture), "10", MercuryPanTypes.GetName(0), "Nitrogen"), text);
        }
    }
}

/*
 * Tests for the experiment view model, driven through a results document built in the constructor
 * from a test, a sample and a results file. A private subclass records each property-change
 * notification and each scalar-change callback, so tests can assert which notifications fired. The
 * sample-field setters write straight into the sample, and the reset command copies the test's
 * text back under one results-log record. Segments come live from the test's procedure, and the
 * view model follows the document's running state and the scalar pool until it is disposed. Test
 * parallelization is turned off for the whole assembly, and one test sets the static
 * App.UserLevel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CalroVex.CommonComponents.ResultsHandler;
using CalroVex.InstrumentSupport;
using CalroVex.Mercury.General;
using CalroVex.Mercury.GeneralUI.ResultFiles;
using CalroVex.MercuryCommonTestService;
using CalroVex.MercuryCommonTestService.Model;
using CalroVex.ThermalCommon;
using CalroVex.ThermalResources.Properties;
using CalroVex.Utils.MainApp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalroVex.Mercury.GeneralUI.Tests
{
    /// <summary>
    /// Plays the host: opens a results document and makes a derived view model on it.
    /// </summary>
    public class ExperimentViewModelTests
    {
        /// <summary>
        /// Minimal concrete view model: it records what the base class reports and supplies empty
        /// answers for what these tests do not use.
        /// </summary>
        private sealed class ExperimentViewModel : ExperimentBaseViewModel
        {
            public ExperimentViewModel(IAppDoc doc) : base(doc)
            {
            }

            /// <summary>
            /// Gets one id per call to the ScalarChanged override, in call order, including
            /// duplicates.
            /// </summary>
            public List<Guid> ChangedScalars { get; } = new List<Guid>();
            /// <summary>
            /// Gets one name per OnPropertyChanged call, in raise order, so counts of a name are
            /// meaningful.
            /// </summary>
            public List<string> ChangedProperties { get; } = new List<string>();
            /// <summary>
            /// Exposes the protected segment text so tests can read it directly.
            /// </summary>
            public string SegmentText => RetrieveSegmentText();
            /// <summary>
            /// Returns a new empty list on every read.
            /// </summary>
            public override List<KeyValuePair<MercuryTestMode, string>> TestModeList => new List<KeyValuePair<MercuryTestMode, string>>();

            public override void OnPropertyChanged(string propertyName)
            {
                // The name is recorded before the base raises the event.
                ChangedProperties.Add(propertyName);
                base.OnPropertyChanged(propertyName);
            }

            protected override IPrintSampleText GetPrintHelper(IAppDoc doc)
            {
                return null;
            }

            protected override void ScalarChanged(Guid scalarId)
            {
                // The base is not called, so the only effect is the recording.
                ChangedScalars.Add(scalarId);
            }
        }

        /// <summary>
        /// Each text field here matches the sample below, so a freshly loaded view model starts
        /// with its scalars equal to the test's.
        /// </summary>
        private readonly MercuryTest _test = new MercuryTest { SampleName = "PET", Project = "P1", Operator = "Ann", Comments = "dry", SelectedPanType = new Pan { UserDescription = "Aluminum" } };
        /// <summary>
        /// Sample size is separate from the text fields and is not restored by the reset command.
        /// </summary>
        private readonly SampleThermal _sample = new SampleThermal { SampleSize = 5.2, Name = "PET", Project = "P1", Operator = "Ann", Notes = "dry" };
        private readonly ResultsFileMercury _results = new ResultsFileMercury();
        private readonly ResultsDoc _doc;

        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts with this fixture
        /// unshared.
        /// </summary>
        public ExperimentViewModelTests()
        {
            // Two segments: a plain ramp with fixed text, and a blended gas segment whose text the
            // view model fills in from the records.
            _test.Procedure.Segments.Add(new Segment(Enums.SegmentType.Ramp, "Ramp 10.00 °C/min to 300.00 °C"));
            _test.Procedure.Segments.Add(new BlendedGasFlowSegment());
            _results.TestObject = _test;
            _results.Sample = _sample;
            // The document is built after TestObject and Sample are set, and it wraps the same
            // results object the tests go on to change.
            _doc = new ResultsDoc(_results, null, "run.tri");
        }

        /// <summary>
        /// Prepends four filler bytes to the payload, so the payload starts at offset 4 of Data.
        /// </summary>
        private void AddRecord(int substatus, params byte[] payload)
        {
            _results.Records.Add(new MercuryGetRecord { Substatus = substatus, Data = new byte[] { 9, 9, 9, 9 }.Concat(payload).ToList() });
        }

        [Fact]
        public void LoadsPanTypeSegmentsAndTheBlendedGasNamesFromTheFirstReplies()
        {
            // Two records share this substatus with different payloads, so the expected gas names
            // show which reply the view model reads.
            AddRecord(0x100800A, 1, 0, 0, 0);
            AddRecord(0x100800A, 4, 0, 0, 0);
            AddRecord(0x1008008, 2, 0, 0, 0);
            AddRecord(0x3007004, 2);

            var viewModel = new ExperimentViewModel(_doc);

            Assert.Equal("Aluminum", viewModel.PanType);
            Assert.Same(_test.Procedure.Segments, viewModel.CurrentSegmentCollection);
            // Only the blended gas segment's text is rewritten; the ramp keeps the text it was
            // built with.
            Assert.Equal("Blended gas flow: gas 1 Nitrogen, gas 2 Helium, gas 3 None, gas 4 None", viewModel.CurrentSegmentCollection[1].AsString);
        }

        [Fact]
        public void WithoutATestNothingIsLoadedOrReset()
        {
            // With no test object, loading is skipped, yet the name setter still writes the
            // sample, as the "other" check shows.
            _results.TestObject = null;
            var viewModel = new ExperimentViewModel(_doc);
            viewModel.SampleNameScalar = "other";

            viewModel.ResetSampleMassCommand.Execute(null);

            Assert.Null(viewModel.PanType);
            Assert.Null(viewModel.CurrentSegmentCollection);
            Assert.False(viewModel.CanCopySegments);
            // With nothing to compare against, the scalars count as not original.
            Assert.False(viewModel.ScalarsAreOriginal);
            Assert.Equal("other", _sample.Name);
            // The reset command does nothing here, so the results log stays empty.
            Assert.Empty(_doc.ResultsLog.Records);
        }

        [Fact]
        public void SampleFieldsWriteTheSampleAndTellWhetherTheyAreTheTests()
        {
            var viewModel = new ExperimentViewModel(_doc);
            Assert.True(viewModel.ScalarsAreOriginal);

            viewModel.SampleMassScalar = 6.1;
            Assert.Equal(6.1, _sample.SampleSize);
            // Mass is not among the compared fields, so changing it leaves ScalarsAreOriginal
            // true.
            Assert.True(viewModel.ScalarsAreOriginal);

            var fields = new Action<string>[] { x => viewModel.SampleNameScalar = x, x => viewModel.ProjectScalar = x, x => viewModel.OperatorScalar = x, x => viewModel.CommentsScalar = x };
            var originals = new[] { "PET", "P1", "Ann", "dry" };
            for (int i = 0; i < fields.Length; i++)
            {
                fields[i]("changed");
                Assert.False(viewModel.ScalarsAreOriginal);
                fields[i](originals[i]);
                Assert.True(viewModel.ScalarsAreOriginal);
            }
            // Trace: the mass setter raises ScalarsAreOriginal once, and each of the four text
            // fields raises it twice (change, then restore), for 1 + 4 × 2 = 9.
            Assert.Equal(9, viewModel.ChangedProperties.Count(x => x == "ScalarsAreOriginal"));
            Assert.Contains("SampleMassScalar", viewModel.ChangedProperties);
            Assert.Contains("CommentsScalar", viewModel.ChangedProperties);
        }

        [Fact]
        public void ResetSampleRestoresTheTestsTextUnderOneLogRecord()
        {
            var viewModel = new ExperimentViewModel(_doc);
            viewModel.SampleMassScalar = 7;
            viewModel.SampleNameScalar = viewModel.ProjectScalar = viewModel.OperatorScalar = viewModel.CommentsScalar = "changed";
            var suppressed = new List<bool>();
            // Snapshots the log's SuppressComment flag on every notification the reset raises.
            viewModel.PropertyChanged += (sender, e) => suppressed.Add(_doc.ResultsLog.SuppressComment);

            viewModel.ResetSampleMassCommand.Execute(null);

            Assert.Equal(new[] { "PET", "P1", "Ann", "dry" }, new[] { _sample.Name, _sample.Project, _sample.Operator, _sample.Notes });
            // Mass keeps the 7 set above; only the four text fields are restored.
            Assert.Equal(7, _sample.SampleSize);
            Assert.Equal(Tuple.Create((byte)1, 12039, Resources.ResultsLogSampleReloaded, ""), Assert.Single(_doc.ResultsLog.Records));
            // SuppressComment is true through each notification and false afterwards, so the reset
            // writes a single log record instead of one per field.
            Assert.All(suppressed, Assert.True);
            Assert.False(_doc.ResultsLog.SuppressComment);
        }

        [Fact]
        public void CalSetNameAndServiceUser()
        {
            var viewModel = new ExperimentViewModel(_doc);
            // Until the cal-set scalar exists in the main bucket, the name reads as "Unknown".
            Assert.Equal("Unknown", viewModel.CalSetNameScalar);
            _results.ScalarPool.MainBucket.Add(ThermalScalarIds.CalSetId);
            _results.ScalarPool[ThermalScalarIds.CalSetId].SetValue("Set A");
            Assert.Equal("Set A", viewModel.CalSetNameScalar);

            // App.UserLevel is static, and this test leaves it at Operator.
            App.UserLevel = UserLevel.Service;
            Assert.True(viewModel.IsServiceUser);
            App.UserLevel = UserLevel.Operator;
            Assert.False(viewModel.IsServiceUser);
        }

        [Theory]
        [InlineData("DSC2500", InstrumentModels.DSC2500)]
        [InlineData("Bogus", InstrumentModels.THERMAL)]
        [InlineData(null, InstrumentModels.THERMAL)]
        public void InstrumentModelComesFromTheMetadataElseThermal(string instrumentType, InstrumentModels model)
        {
            if (instrumentType != null)
            {
                // The key is only set when the case supplies a value; the null case checks a
                // missing key.
                _results.Metadata["instrumenttype"] = instrumentType;
            }

            Assert.Equal(model, new ExperimentViewModel(_doc).InstrumentModel);
        }

        [Fact]
        public void SegmentTextNumbersEachSegment()
        {
            var viewModel = new ExperimentViewModel(_doc);
            Assert.True(viewModel.CanCopySegments);
            // Each segment becomes its 1-based number, a period, a tab, its AsString and a
            // newline, so two segments give "1.\t…" and "2.\t…".
            Assert.Equal("1.\tRamp 10.00 °C/min to 300.00 °C" + Environment.NewLine + "2.\tBlended gas flow: gas 1 None, gas 2 None, gas 3 None, gas 4 None" + Environment.NewLine, viewModel.SegmentText);

            // Clearing the test's collection affects the view model at once because it holds the
            // same instance.
            _test.Procedure.Segments.Clear();
            Assert.False(viewModel.CanCopySegments);
            Assert.Equal("", viewModel.SegmentText);
        }

        [Fact]
        public void FollowsRunningStateAndScalarChangesUntilDisposed()
        {
            var viewModel = new ExperimentViewModel(_doc);
            _results.ScalarPool.MainBucket.Add(ThermalScalarIds.CalSetId);

            // Setting IsRunning raises NotRunning, and the scalar change reaches the ScalarChanged
            // override with its id.
            _doc.IsRunning = true;
            _results.ScalarPool[ThermalScalarIds.CalSetId].SetValue("Set A");
            Assert.False(viewModel.NotRunning);
            Assert.Contains("NotRunning", viewModel.ChangedProperties);
            Assert.Equal(new[] { ThermalScalarIds.CalSetId }, viewModel.ChangedScalars);

            viewModel.Dispose();
            // Cleared so that any notification raised after Dispose would show up.
            viewModel.ChangedProperties.Clear();
            _doc.IsRunning = false;
            _results.ScalarPool[ThermalScalarIds.CalSetId].SetValue("Set B");

            // Disposing the view model also disposes the test, and it no longer reacts to the
            // document or the scalar pool: ChangedScalars still holds only the first id.
            Assert.True(_test.IsDisposed);
            Assert.DoesNotContain("NotRunning", viewModel.ChangedProperties);
            Assert.Single(viewModel.ChangedScalars);
        }
    }
}

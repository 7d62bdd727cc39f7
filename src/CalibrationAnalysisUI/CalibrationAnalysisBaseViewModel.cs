/*
 * Backs a calibration-analysis document with view-model state and actions. The constructor reads
 * the calibration summaries and the applied flag from the document's results. The user's Apply
 * command (OnApply) and DoAutoCal both pass through CanApply and then PushCalibration.
 * PushCalibration sends the summaries to the instrument, stamps the run time, marks the results as
 * applied and saves the document to a per-instrument folder built by BuildCalibrationFile.
 * CalIsApplied, AppliedPressed and the instrument's connection state together decide, through
 * EnableDisableApply, whether Apply is enabled and whether analyses opened by the Show* methods
 * stay editable. Each Show* method opens a graph of one zone, attaches a configured analysis model
 * and subscribes OnCalibrationAnalysisChng to its state changes.
 */
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using CalroVex.CommonComponents.Analysis;
using CalroVex.CommonComponents.Analysis.Models;
using CalroVex.CommonComponents.Analysis.Models.Thermal2;
using CalroVex.CommonComponents.General;
using CalroVex.CommonComponents.ResultsHandler;
using CalroVex.CommonComponents.ResultsHandler.InstrumentGeneral;
using CalroVex.CommonComponents.Variables;
using CalroVex.InstrumentSupport;
using CalroVex.Mercury.General;
using CalroVex.MercuryCommonCalibrationService;
using CalroVex.MercuryCommonApplicationService;
using CalroVex.PrismUtility;
using CalroVex.ThermalCommon;
using CalroVex.ThermalCommon.Calibration;
using CalroVex.ThermalResources;
using CalroVex.Utils;
using CalroVex.AppCommonContainer;

namespace CalroVex.Mercury.GeneralUI.CalibrationAnalysisUI
{
    /// <summary>
    /// Abstract base for calibration analysis screens. Derived classes must override PrintString,
    /// OnCalibrationAnalysisChng and OnGoToCommand, because the base versions throw
    /// NotImplementedException. The Show* methods subscribe OnCalibrationAnalysisChng, and
    /// GoToCommand invokes OnGoToCommand.
    /// </summary>
    public abstract class CalibrationAnalysisBaseViewModel : ICalibrationAnalysisBaseViewModel, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// This is the layout used for the Programdata calibration directory. Usially used with String.format
        /// </summary>
        private const string CalDirTemplate = @"TA Instruments\TRIOS\{0}\CalibrationDocs\{1}";

        /// <summary>
        /// Used as a way to stop start user from pressing apply over and over
        /// </summary>
        private bool _appliedPressed;

        private string _title;
        /// <summary>
        /// Backing list for CalibrationSummaries. Element 0 supplies the saved file name, the type
        /// text used in save messages, and every placeholder value in CommonPrintStringReplace, so
        /// the list must not be empty once those run.
        /// </summary>
        private List<ICalibrationSummaryBase> _calibrationSummary;
        /// <summary>
        /// Backing field for TriosMercuryCommonPlugin. It is taken from the document's Instrument
        /// in the constructor and is read by apply, save and enable logic.
        /// </summary>
        private TriosMercuryCommonInstrument _triosMercuryCommonPlugin;
        private IResultsDoc _analysisDocument;
        private IApplicationService _applicationService;

        /// <summary>
        /// True if the calibration data to be processed, has values that are out of range according to AnalysisBounds.GetMainOutputScalarOutOfRange
        /// </summary>
        private bool _hasBadValues;

        #region Constructors

        /// <summary>
        /// When doc is not a results document holding a ResultsFileMercuryCalAnalysis, construction
        /// stops after GoToCommand is created. ApplyCommand, CalibrationSummaries,
        /// TriosMercuryCommonPlugin and ApplicationService then stay null, so apply, save and print
        /// members cannot be used on such an instance.
        /// </summary>
        protected CalibrationAnalysisBaseViewModel(IAppDoc doc)
        {
            // The as-cast yields null for a document that is not an IResultsDoc, and the check
            // below then ends construction early.
            AnalysisDocument = doc as IResultsDoc;

            // GoToCommand is created before the early return, so it is set for every instance,
            // including ones whose document is rejected.
            GoToCommand = new DelegateCommand<object>(OnGoToCommand);

            if (AnalysisDocument is null || !(((IResults)AnalysisDocument).Results is ResultsFileMercuryCalAnalysis))
            {
                return;
            }

            //Access common instrument, through the file's results segment. We do it this way to be able to access it in the command constructor
            if (doc is IResultsDoc)
            {
                // The as-cast gives null if the instrument is a different type. The null check
                // below then leaves ApplicationService unset, but the rest of construction still
                // runs.
                TriosMercuryCommonPlugin = ((IResultsDoc)doc).Instrument as TriosMercuryCommonInstrument;
            }
            else
            {
                throw new Exception("Common Instrument not found in result file inside the calibration analysis base class");
            }

            if (this.TriosMercuryCommonPlugin != null)
            {
                this.ApplicationService = this.TriosMercuryCommonPlugin.TheApplicationService;
            }

            // ApplyCommand's can-execute callback is EnableDisableApply, which dereferences
            // TriosMercuryCommonPlugin.TheMercuryInstrument. That is why the command is created
            // only after the plugin has been read from the document.
            ApplyCommand = new StrongDelegateCommand<object>(OnApply, EnableDisableApply);

            // The summaries are copied into a new list held by this view model, so adding or
            // removing entries here does not change the results file's collection.
            this.CalibrationSummaries = new List<ICalibrationSummaryBase>();
            this.CalibrationSummaries.AddRange(((ResultsFileMercuryCalAnalysis)((IResults)AnalysisDocument).Results).AnalysisSummaries);
            // The applied flag comes from the results file, so a reopened document that was
            // already applied starts with Apply disabled, and its summaries keep their names.
            this.CalIsApplied = ((ResultsFileMercuryCalAnalysis)((IResults)AnalysisDocument).Results).CalIsApplied;

            //Set the name in the summary object if the calibration has not been applied

            if (!this.CalIsApplied)
            {
                foreach (ICalibrationSummaryBase c in this.CalibrationSummaries)
                {
                    // Only a calibration that has not been applied is renamed after the document's
                    // file name, without its folder. BuildCalibrationFile later uses
                    // CalibrationSummaries[0].Name as the saved file name inside the calibration
                    // folder, so an applied file keeps the name it was saved under.
                    c.Name = Path.GetFileName(AnalysisDocument.FileName);
                }
            }

            // Re-evaluates ApplyCommand now that CalIsApplied is known, so the button's enabled
            // state is correct on first display.
            AssertCanExecuteChanges();
            
        }

        #endregion Constructors


        #region Calibration Saveing
        /// <summary>
        /// Builds the destination path for the calibration document without an extension. The
        /// folder is CommonApplicationData joined with CalDirTemplate, filled with the instrument
        /// type text and the filtered serial number. The file name is the first summary's Name. It
        /// returns false, leaving fullPathName empty, when that name holds an invalid file-name
        /// character. It returns true with the combined path when all checks pass. The folder is
        /// created as a side effect before the final path-character check.
        /// </summary>
        public bool BuildCalibrationFile(out string fullPathName)
        {
            // The out parameter must be assigned on every path, so it starts empty and stays empty
            // on the early false return.
            fullPathName = "";

            // Indexing element 0 throws ArgumentOutOfRangeException when CalibrationSummaries is
            // empty, so at least one summary is a precondition.
            string fileName = this.CalibrationSummaries[0].Name;

            //Make sure the filename has no invalid characters in it.
            if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return false;
            }

            string filepath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            //Remove the invalid characters from the serial number
            char[] invalidChars = Path.GetInvalidFileNameChars();
            // Unlike the file name, the serial number is repaired rather than rejected. Characters
            // that are invalid in file names are dropped, so a serial such as "AB/12" becomes the
            // folder name "AB12".
            char[] serialChars = this.TriosMercuryCommonPlugin.SerialNumber.Where(x => !invalidChars.Contains(x)).ToArray();
            string serialNumber = new string(serialChars);

            // The template's {0} receives the instrument type's user string and {1} receives the
            // cleaned serial. This gives one CalibrationDocs folder per instrument type and serial
            // pair.
            string folderTemplateOrdered = String.Format(CalDirTemplate, this.TriosMercuryCommonPlugin.TheMercuryInstrument.GetInstrumentTypeUserString, serialNumber);
            filepath = Path.Combine(filepath, folderTemplateOrdered);

            // Directory.CreateDirectory creates any missing intermediate folders and does nothing
            // when the folder already exists, so repeated saves are harmless here.
            Directory.CreateDirectory(filepath);

            fullPathName = Path.Combine(filepath, fileName);

            //Make sure the file path has no invalid values in it
            if (fullPathName.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Saves doc under the path from BuildCalibrationFile, with its extension forced to "tri".
        /// It tells the user the outcome through the main notification service. A success message
        /// is shown without a dialog. A save failure or an unbuildable path is shown as a warning
        /// dialog. It returns true only when doc.Save() reports success.
        /// </summary>
        public bool SaveCalibrationFile(IMercuryInstrument _mercuryInstrument, string fileNameNew, IResultsDoc doc, string calTypeStr)
        {
            string path;
            string message;
            bool res = false;

            if (this.BuildCalibrationFile(out path))
            {
                // ChangeExtension replaces whatever follows the last dot. A summary named "Cal1"
                // saves as "Cal1.tri", and a name such as "Run.2" also becomes "Run.tri".
                path = Path.ChangeExtension(path, "tri");
                // The document's FileName is changed before saving, so the document refers to the
                // new path even when Save then fails.
                doc.FileName = path;
                if (doc.Save())
                {
                    message = string.Format(ThermalResources.Properties.Resources.CalFactory_SaveOk, calTypeStr, path);
                    // The success notice goes through NotifyNoDialog, so a successful save does
                    // not interrupt the user with a dialog.
                    MainAppNotify.NotifyNoDialog(PublicInterfaces.Utils.Enums.NotificationLevel.Event, 0x2a30, message, null, false);
                    res = true; // success
                }
                else
                {
                    message = string.Format(ThermalResources.Properties.Resources.CalFactory_SaveFailed, calTypeStr, path);
                    MainAppNotify.NotifyDialog(PublicInterfaces.Utils.Enums.NotificationLevel.WarningCancel, 0x2a31, message, null, false, false, null);
                }
            }
            else
            {
                // Reached when BuildCalibrationFile rejected the name or path. The message then
                // carries only the calibration type, because no usable path exists.
                message = string.Format(ThermalResources.Properties.Resources.CalFactory_SaveException, calTypeStr);
                MainAppNotify.NotifyDialog(PublicInterfaces.Utils.Enums.NotificationLevel.WarningCancel, 0x2a31, message, null, false, false, null);
            }
            return res;
        }   


        #endregion

        /// <summary>
        /// Stores the automatic-calibration mode as an integer scalar in the results' main bucket,
        /// so the value travels with the saved document. Reading returns NoAction when there is no
        /// document or the scalar is absent.
        /// </summary>
        public AutoCalAction AnalysisMode
        {
            get
            {
                if (AnalysisDocument != null)
                {
                    ScalarBucket bucket = AnalysisDocument.Results.ScalarPool.MainBucket;
                    if (bucket.Contains(ThermalScalarIds.AutoAnalysisMode))
                    {
                        // The stored integer is cast straight back to the enum. Any integer is
                        // accepted by the cast, including values that have no named member.
                        return (AutoCalAction)bucket[ThermalScalarIds.AutoAnalysisMode].GetInt();
                    }
                }
                return AutoCalAction.NoAction;
            }
            set
            {
                // Without a document the setter does nothing, and a later read returns NoAction.
                if (AnalysisDocument != null)
                {
                    ScalarBucket bucket = AnalysisDocument.Results.ScalarPool.MainBucket;
                    // The scalar is added first when missing, since the indexer needs it to exist.
                    if (!bucket.Contains(ThermalScalarIds.AutoAnalysisMode))
                    {
                        bucket.Add(ThermalScalarIds.AutoAnalysisMode);
                    }
                    bucket[ThermalScalarIds.AutoAnalysisMode].SetValue((int)value);
                }
            }
        }

        /// <summary>
        /// Title raises PropertyChanged on every assignment, even when the value is unchanged,
        /// unlike HasBadValues.
        /// </summary>
        public string Title
        {
            get
            {
                return this._title;
            }
            set
            {
                this._title = value;
                RaisePropertyChanged("Title");
            }
        }

        #region Calibration Push

        /// <summary>
        /// Sets instrument calibration data ands run date time
        /// </summary>
        public virtual bool PushCalibration()
        {
            // The instrument receives every summary in the list. When it reports failure, the
            // method returns false before changing the document, so the results are neither
            // stamped, marked applied nor saved.
            bool res = this.TriosMercuryCommonPlugin.ApplyCalibration(CalibrationSummaries, true);
            if (!res)
                return false;

            // The run time is stamped with the local clock at the moment of applying. The scalar
            // is added first when the bucket lacks it, so the indexer below can find it.
            if (!this.AnalysisDocument.Results.ScalarPool.MainBucket.Contains(ScalarIds.RunDateTime))
            {
                this.AnalysisDocument.Results.ScalarPool.MainBucket.Add(CommonComponents.General.ScalarIds.RunDateTime);
            }
            this.AnalysisDocument.Results.ScalarPool.MainBucket[ScalarIds.RunDateTime].SetValue(System.DateTime.Now);

            // The flag is set on both the view model and the results object. CanApply reads the
            // results object, so later apply attempts are refused. Setting it before saving also
            // means the saved file records the applied state.
            this.CalIsApplied = true;
            ((ResultsFileMercuryCalAnalysis)(this.AnalysisDocument.Results)).CalIsApplied = CalIsApplied;

            // The boolean from SaveCalibrationFile does not change this method's result. Save
            // failures reach the user through that method's warning dialog, while the return value
            // here reflects only the instrument apply.
            this.SaveCalibrationFile(this.TriosMercuryCommonPlugin.TheMercuryInstrument, "", AnalysisDocument, CalibrationSummaries[0].LocalizedType);

            return true;
        }

        #endregion

        #region Input Processing

        /// <summary>
        /// Checks if a calibration can safely be applied
        /// </summary>
        /// <param name="error"></param>
        /// <param name="reason"></param>
        /// <returns></returns>
        public virtual bool CanApply(out MercuryTransformationErrors error, out string reason)
        {
            // Both outputs start as "no error", so a true result always comes with None and an
            // empty reason.
            error = MercuryTransformationErrors.None;
            reason = "";

            //check if cal is already applied
            bool calIsApplied = ((ResultsFileMercuryCalAnalysis)this.AnalysisDocument.Results).CalIsApplied;
            // The already-applied check runs before the serial check, so an applied file always
            // reports CalAlreadyApplied. OnApply returns silently for that error without any
            // dialog.
            if (calIsApplied)
            {
                error = MercuryTransformationErrors.CalAlreadyApplied;
                reason = ThermalResources.Properties.Resources.CalibrationAlreadyApplied;
                return false;
            }

            //Check for serial number mismatch
            if (this.TriosMercuryCommonPlugin.TheMercuryInstrument.SerialNumber.Replace("\n", "") != this.AnalysisDocument.Results.ScalarPool.MainBucket[ThermalScalarIds.TransducerSerialNumber].GetString())
            {
                error = MercuryTransformationErrors.SerialNumberMismatch;
                reason = ThermalResources.Properties.Resources.SerialNumberOnInstrumentDoesNotMatchDataFile2;
                return false;
            }

            return true;
        }
        #endregion

        #region Commands

        public ICommand GoToCommand { get; private set; }
        /// <summary>
        /// The setter is public, so outside code can replace the command, and
        /// AssertCanExecuteChanges then re-evaluates whichever command is current.
        /// </summary>
        public ICommand ApplyCommand { get; set; }

        public IResultsDoc AnalysisDocument
        {
            get { return this._analysisDocument; }
            set
            {
                this._analysisDocument = value;
                RaisePropertyChanged("AnalysisDocument");
            }
        }
        public TriosMercuryCommonInstrument TriosMercuryCommonPlugin
        {
            get { return this._triosMercuryCommonPlugin; }
            set
            {
                this._triosMercuryCommonPlugin = value;
                RaisePropertyChanged("TriosMercuryCommonPlugin");
            }
        }

        public IApplicationService ApplicationService
        {
            get { return this._applicationService; }
            set
            {
                this._applicationService = value;
                RaisePropertyChanged("ApplicationService");
            }
        }

        public List<ICalibrationSummaryBase> CalibrationSummaries
        {
            get { return this._calibrationSummary; }
            set
            {
                this._calibrationSummary = value;
                RaisePropertyChanged("CalibrationSummaries");
            }
        }

        /// <summary>
        /// The setter also re-evaluates ApplyCommand, so every change to this flag updates the
        /// Apply button's enabled state immediately.
        /// </summary>
        public bool AppliedPressed
        {
            get { return _appliedPressed; }
            set
            {
                _appliedPressed = value;
                RaisePropertyChanged("AppliedPressed");
                AssertCanExecuteChanges();
            }
        }

        /// <summary>
        /// True if the calibration data to be processed, has values that are out of range according to AnalysisBounds.GetMainOutputScalarOutOfRange
        /// </summary>
        public bool HasBadValues
        {
            get { return this._hasBadValues; }
            set
            {
                // An unchanged value returns before the notification, so bindings are not
                // refreshed for assignments that change nothing.
                if (this._hasBadValues == value)
                {
                    return;
                }
                this._hasBadValues = value;
                RaisePropertyChanged("HasBadValues");
            }
        }

        /// <summary>
        /// The base getter throws, so each derived screen must supply its own print text. It can
        /// use CommonPrintStringReplace to fill in the shared placeholders.
        /// </summary>
        [System.ComponentModel.Localizable(false)]
        public virtual string PrintString
        {
            get
            {
                throw new NotImplementedException("Implementation not complete for derived classes PrintString");
            }
        }

        /// <summary>
        /// Only this class and derived classes can change the flag. Its backing field is declared
        /// further down, next to PropertyChanged.
        /// </summary>
        public bool CalIsApplied
        {
            get { return this._calIsApplied; }
            protected set
            {
                this._calIsApplied = value;
                RaisePropertyChanged("CalIsApplied");
            }
        }

        /// <summary>
        /// Substitutes each placeholder with a field of the first summary. String.Replace is
        /// ordinal and case-sensitive, and it replaces every occurrence. Numbers are formatted in
        /// the current culture, so "&lt;NAME&gt; at &lt;HRATE&gt;" with Name "Cal1" and HeatingRate
        /// 10.5 gives "Cal1 at 10.5", or "Cal1 at 10,5" under a comma-decimal culture. A null
        /// replacement value removes its placeholder.
        /// </summary>
        public virtual string CommonPrintStringReplace(string input)
        {
            return input.Replace("<NAME>", this.CalibrationSummaries[0].Name)
                .Replace("<DESC>", this.CalibrationSummaries[0].Description)
                .Replace("<SERIAL>", this.CalibrationSummaries[0].InstrumentSerial)
                .Replace("<LTEMP>", this.CalibrationSummaries[0].LowerTemp.ToString(CultureInfo.CurrentCulture))
                .Replace("<UTEMP>", this.CalibrationSummaries[0].UpperTemp.ToString(CultureInfo.CurrentCulture))
                .Replace("<HRATE>", this.CalibrationSummaries[0].HeatingRate.ToString(CultureInfo.CurrentCulture))
                .Replace("<PTYPE>", MercuryPanTypes.GetName(this.CalibrationSummaries[0].PanType))
                .Replace("<PGAS>",this.CalibrationSummaries[0].GasType.ToString());
        }

        /// <summary>
        /// Handler for ApplyCommand. It first disables the button, then asks CanApply. It stops on
        /// an already-applied file, refuses with a message for data errors, and asks the user to
        /// confirm for any other reported problem, such as a serial mismatch. Once cleared, it
        /// pushes the calibration, and AppliedPressed ends up matching the push result.
        /// </summary>
        public void OnApply(object arg)
        {
            string applyIssueMessage; // inserted into the body of a message to the user
            // Setting AppliedPressed first makes EnableDisableApply return false, so the button is
            // disabled while checks and dialogs run and the user cannot start a second apply.
            this.AppliedPressed = true;
            this.AssertCanExecuteChanges();

            MercuryTransformationErrors error;
            if (!CanApply(out error, out applyIssueMessage))
            {
                // For an already-applied file the method returns with AppliedPressed still true,
                // so the button stays disabled and no message is shown.
                if (error == MercuryTransformationErrors.CalAlreadyApplied)
                {
                    return;
                }

                // The base CanApply never returns NoData, NoOffset, FailedAnalysis or
                // ValueOutOfRange. Only an overriding CanApply can reach this branch and the two
                // below it.
                if (error == MercuryTransformationErrors.NoData || error == MercuryTransformationErrors.NoOffset)
                {
                    //NoData: if there is no data in the file for some reason
                    //NoOffset: the offset for the calibration will not be valid since there are no offset scalars
                    TriosMercuryCommonPlugin.TheApplicationService.PostTAMessageBox(ThermalResources.Properties.Resources.CalibrationWarning, ThermalResources.Properties.Resources.CalibrationContainsBadData, CalroVex.SystemWindowsForms.MessageBoxButtons.OK, CalroVex.SystemWindowsForms.MessageBoxIcon.Warning, "");
                    // Resetting the flag after a refusal re-enables Apply, so the user can try
                    // again after correcting the data.
                    this.AppliedPressed = false;
                    this.AssertCanExecuteChanges();
                    return;
                }

                if (error == MercuryTransformationErrors.FailedAnalysis)
                {
                    // The notification runs on a task, so OnApply returns without waiting for the
                    // critical dialog to close. The lambda captures applyIssueMessage, which
                    // CanApply has already filled in by this point.
                    Task.Factory.StartNew(() => MainAppNotify.NotifyDialog(PublicInterfaces.Utils.Enums.NotificationLevel.Critical, 0x7fe, applyIssueMessage, null, false, false));
                    this.AppliedPressed = false;
                    this.AssertCanExecuteChanges();
                    return;
                }

                if (error == MercuryTransformationErrors.ValueOutOfRange)
                {
                    Task.Factory.StartNew(() => MainAppNotify.NotifyDialog(PublicInterfaces.Utils.Enums.NotificationLevel.Critical, 0x7fe, applyIssueMessage, null, false, false));
                    this.AppliedPressed = false;
                    this.AssertCanExecuteChanges();
                    return;
                }

                // Every error not handled above reaches this Yes/No prompt, and the CanApply
                // reason is passed as its extra text. Answering Yes falls through and applies
                // despite the problem, for example a serial mismatch.
                CalroVex.SystemWindowsForms.DialogResult applyResult = TriosMercuryCommonPlugin.TheApplicationService.PostTAMessageBox(ThermalResources.Properties.Resources.CalibrationWarning, ThermalResources.Properties.Resources.ApplyCalibrationQuestion, CalroVex.SystemWindowsForms.MessageBoxButtons.YesNo, CalroVex.SystemWindowsForms.MessageBoxIcon.Warning, applyIssueMessage);

                if (applyResult != CalroVex.SystemWindowsForms.DialogResult.Yes)
                {
                    this.AppliedPressed = false;
                    this.AssertCanExecuteChanges();
                    return;
                }
            }

             // Reached either when CanApply succeeded or when the user confirmed the prompt.
             bool success = PushCalibration();

            // A failed push clears AppliedPressed so Apply can be retried. A successful push keeps
            // it true, and CalIsApplied also becomes true inside PushCalibration.
            if (success)
            {
                this.AppliedPressed = true;
            }
            else
            {
                this.AppliedPressed = false;
            }

            this.AssertCanExecuteChanges();
        }

        /// <summary>
        /// Can-execute rule for ApplyCommand, also reused by the Show* methods to decide whether
        /// analyses stay editable. It returns true only when the calibration is not yet applied,
        /// Apply is not in progress, and the instrument reports a connection. It dereferences
        /// TriosMercuryCommonPlugin, so it needs a plugin that was set in the constructor.
        /// </summary>
        public bool EnableDisableApply(object arg)
        {
            //disable if cal is applied
            if (CalIsApplied)
            {
                return false;
            }
            // disble if already pressed
            if (AppliedPressed)
            {
                return false;
            }
            //disable if disconnected
            if (!TriosMercuryCommonPlugin.TheMercuryInstrument.IsConnected)
            {
                return false;
            }

            return true;
        }

        private void AssertCanExecuteChanges()
        {
            // Dispatcher.CurrentDispatcher is the calling thread's dispatcher, so this should be
            // called from the UI thread to reach the dispatcher that owns the bound button.
            CalroVex.PrismUtility.StrongDelegateCommandHelper.ReEvaluateCanExecutCommand(this.ApplyCommand, Dispatcher.CurrentDispatcher);
        }

        #endregion
        /// <summary>
        /// Unattended apply. NoAction returns false at once, and every other mode follows the same
        /// path here. Unlike OnApply, it shows no confirmation prompt. Any CanApply failure,
        /// including a serial mismatch or an already-applied file, stops the apply and shows the
        /// reason in a critical notification on a background task. It returns whether the push
        /// succeeded.
        /// </summary>
        public bool DoAutoCal(AutoCalAction autoMode)
        {
            if (autoMode == AutoCalAction.NoAction)
            {
                return false;
            }

            MercuryTransformationErrors error;
            string reason;
            if (!CanApply(out error, out reason))
            {
                Task.Factory.StartNew(() => MainAppNotify.NotifyDialog(PublicInterfaces.Utils.Enums.NotificationLevel.Critical, 0x493, reason, null, false, false));
                return false;
            }

            // Writes the chosen mode to the trace listeners so that unattended applies can be
            // followed in logs.
            Trace.WriteLine("  ************************ DoAutoCal( " + autoMode.ToString() + " ) ************************ ");


            // Apply the calibration
            this.AppliedPressed = true;
            // The button is disabled before pushing, just as in OnApply, so a user cannot start a
            // manual apply during the automatic one.
            this.AssertCanExecuteChanges();

            // AppliedPressed takes the push result directly. A failure therefore re-enables Apply,
            // and the returned value below reports the same outcome.
            this.AppliedPressed = PushCalibration();

            this.AssertCanExecuteChanges();



            return this.AppliedPressed;
        }

        /// <summary>
        /// Opens a graph of one zone with an Endset2 analysis. By default the zone is looked up in
        /// AnalysisDocument by procedure id. When fileToSendFrom is given, that document supplies
        /// the zone through GetZone and becomes the active document. The analysis uses
        /// glass-tangent transitions, a maximum-slope endset, and the three limits passed in.
        /// </summary>
        public virtual void ShowExperiment(Guid xVariable, Guid yVariable, Guid fileProcedureId, double leftLimit, double rightLimit, double rightLimit2, IResultsDoc fileToSendFrom = null )
        {
            if (AnalysisDocument == null && fileToSendFrom == null)
            {
                return;
            }
            // The explicit document takes priority. The early return above ensures that at least
            // one of the two documents is non-null here.
            IResultsDoc realDoc = fileToSendFrom == null ? AnalysisDocument : fileToSendFrom;

            ResultsZone zone;

            IDocViewApp app = MainApp.App as IDocViewApp;
            if (fileToSendFrom != null)
            {
                zone = realDoc.Results.GetZone(fileProcedureId);
                app.ActiveDoc = fileToSendFrom;
            }
            else
            {
                zone = realDoc.Results.GetZoneFromProcedureId(fileProcedureId);
            }

            GraphAxisDefaultsCollection axisDefaults = new GraphAxisDefaultsCollection();
            axisDefaults.AddVariable((int)AnalysisAxis.Axx, xVariable); // x axis
            axisDefaults.AddVariable((int)AnalysisAxis.Axy2, yVariable); // y axis

            if (app != null)
            {
                app.AddGraphView(realDoc, new List<Guid> { zone.Id }, axisDefaults);
            }

            // The last physical view is taken to be the graph view just added by AddGraphView.
            // When it is not an IAnalyseableView, no analysis is attached.
            IAnalyseableView view = realDoc.PhysicalViews.Last() as IAnalyseableView;
            if (view != null)
            {
                AnalysisModel model = AnalysisManager.Instance.Create(AnalysisModels.Endset2);
                if (model != null)
                {
                    Endset2Step step = model.Step as Endset2Step;
                    if (step != null)
                    {       
                        step.TransitionTangentType = TangentType.GlassTangent;
                        step.EndsetTangentType = TangentType.MaximumSlope;
                        step.LimitParameters[(int)Endset2Signal.LimitL].Value = leftLimit;
                        step.LimitParameters[(int)Endset2Signal.LimitR].Value = rightLimit;
                        step.LimitParameters[(int)Endset2Signal.LimitR2].Value = rightLimit2;
                    }

                    // The view builds its own analysis from the configured model. The returned
                    // newModel, not model, is the one that gets the editing lock and the
                    // state-change subscription.
                    AnalysisModel newModel = view.CreateAndInitializeAnalysis(model);
                    view.UseUIThreadForNextAnalysis = true; // For some reason this randomly gets flipped so we turn it back
                    view.AcceptAnalysis();
                    
                    // After apply, or while Apply is unavailable, for example with the instrument
                    // disconnected, the analysis is locked against editing. Otherwise the view is
                    // put straight into analysis-edit mode so the user can adjust the limits
                    // before applying.
                    if (AppliedPressed || !EnableDisableApply(null))
                    {
                        if (newModel != null)
                        {
                            newModel.EditingDisabled = true;
                        }
                    }
                    else
                    {
                        view.ExecuteCommand("AnalysisEdit");
                    }

                    if (newModel != null)
                    {
                        // Every state change of the analysis calls OnCalibrationAnalysisChng, so a
                        // derived class using this method must override that handler, because the
                        // base version throws.
                        newModel.StateChanged += OnCalibrationAnalysisChng;
                    }
                }
            }
        }

        /// <summary>
        /// Convenience overload that calls the peak-integration overload below with a linear
        /// baseline. The enum argument selects that overload rather than the double-based Endset2
        /// one.
        /// </summary>
        protected void ShowExperiment(Guid xVariable, Guid yVariable, Guid fileProcedureId, double leftLimit, double rightLimit)
        {
            ShowExperiment(xVariable,yVariable,fileProcedureId,leftLimit,rightLimit, PeakIntegrationBaseline.Linear);
        }

        /// <summary>
        /// Opens a graph of the zone found by procedure id and attaches a peak-integration analysis
        /// between the two limits. The analysis uses the given baseline type, a second-order linear
        /// baseline, and an onset calculated with a glass tangent. Editing lock and subscription
        /// follow the same rules as the other Show* methods.
        /// </summary>
        protected void ShowExperiment(Guid xVariable, Guid yVariable, Guid fileProcedureId, double leftLimit, double rightLimit, PeakIntegrationBaseline baselineType)
        {

            if(AnalysisDocument != null)
            {
                if(AnalysisDocument != null)
                { 
                    ResultsZone zone = AnalysisDocument.Results.GetZoneFromProcedureId(fileProcedureId);

                    GraphAxisDefaultsCollection axisDefaults = new GraphAxisDefaultsCollection();
                    axisDefaults.AddVariable((int)AnalysisAxis.Axx, xVariable); // x axis
                    axisDefaults.AddVariable((int)AnalysisAxis.Axy2, yVariable); // y axis

                    IDocViewApp app = MainApp.App as IDocViewApp;
                    if (app != null)
                    {
                        app.AddGraphView(AnalysisDocument, new List<Guid> { zone.Id }, axisDefaults);
                    }

                    IAnalyseableView view = AnalysisDocument.PhysicalViews.Last() as IAnalyseableView;
                    if (view != null)
                    {
                        // The as-cast gives null when the factory returns another model type. The
                        // step settings are then skipped.
                        PeakIntegrationModel model = AnalysisManager.Instance.Create(AnalysisModels.PeakIntegration) as PeakIntegrationModel;
                        if(model != null)
                        {
                            PeakIntegrationStep step = model.Step as PeakIntegrationStep;
                            if (step != null)
                            {
                                step.BaselineType = baselineType;
                                step.LinearBaselineType = PeakIntegrationLinearBaseline.SecondOrder;
                                step.CalculateOnset = true;
                                step.OnsetType = TangentType.GlassTangent;
                                step.LimitParameters[(int)PeakIntegrationSignal.LimitL].Value = leftLimit;
                                step.LimitParameters[(int)PeakIntegrationSignal.LimitR].Value = rightLimit;
                            }
                        }
                        
                        AnalysisModel newModel = view.CreateAndInitializeAnalysis(model);
                        view.UseUIThreadForNextAnalysis = true; // For some reason this randomly gets flipped so we turn it back
                        view.AcceptAnalysis();

                        if (AppliedPressed || !EnableDisableApply(null))
                        {
                            if (newModel != null)
                            {
                                newModel.EditingDisabled = true;
                            }
                        }
                        else
                        {
                            view.ExecuteCommand("AnalysisEdit");
                        }

                        if (newModel != null)
                        {
                            newModel.StateChanged += OnCalibrationAnalysisChng;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Onset analysis whose right limit is found from the data. A SignalMin model, or a
        /// SignalMax model when useMinForRightLimit is false, is run over [leftLimit, rightLimit],
        /// and the x of the extremum found becomes the Onset2 right limit. For example, limits 150
        /// and 170 with a minimum at 157.2 give an onset over 150 to 157.2. Only the Onset2 model
        /// is added to the view.
        /// </summary>
        protected void ShowOnsetExperiment(Guid xVariable, Guid yVariable, Guid fileProcedureId, double leftLimit, double rightLimit, bool useMinForRightLimit=true)
        {
            if (AnalysisDocument != null)
            {
                if (AnalysisDocument != null)
                {
                    ResultsZone zone = AnalysisDocument.Results.GetZoneFromProcedureId(fileProcedureId);

                    GraphAxisDefaultsCollection axisDefaults = new GraphAxisDefaultsCollection();
                    axisDefaults.AddVariable((int)AnalysisAxis.Axx, xVariable); // x axis
                    axisDefaults.AddVariable((int)AnalysisAxis.Axy2, yVariable); // y axis

                    IDocViewApp app = MainApp.App as IDocViewApp;
                    if (app != null)
                    {
                        app.AddGraphView(AnalysisDocument, new List<Guid> { zone.Id }, axisDefaults);
                    }

                    IAnalyseableView view = AnalysisDocument.PhysicalViews.Last() as IAnalyseableView;
                    if (view != null)
                    {
                        // These variables feed the helper models directly, since those models are
                        // run here outside any view. The x variable goes on Axx and the y variable
                        // on Axy.
                        AnalysisVariables vars = new AnalysisVariables(AnalysisAxesType.TimeTemperature);
                        vars[(int)AnalysisAxis.Axx] = xVariable;
                        vars[(int)AnalysisAxis.Axy] = yVariable;

                        if (useMinForRightLimit)
                        {
                            // use the x value of the signal minimum as the right limit
                            SignalMinModel signalMinModel = AnalysisManager.Instance.Create(AnalysisModels.SignalMin) as SignalMinModel;
                            signalMinModel.SetInputData(null, zone, null, null, vars);
                            SignalMinStep step = signalMinModel.Step as SignalMinStep;
                            if (step != null)
                            {
                                step.LimitParameters[(int)SignalMinSignal.LimitL].Value = leftLimit;
                                step.LimitParameters[(int)SignalMinSignal.LimitR].Value = rightLimit;
                                // Start runs the min analysis right away, so the output parameter
                                // read on the next line holds the computed position.
                                signalMinModel.Start(); // requried so that we can calc the value later
                                // The right limit is overwritten with the x of the minimum. When
                                // the step cast fails, the caller's original right limit is used
                                // unchanged.
                                rightLimit = step.OutputParameters[(int)SignalMinSignal.XOfT].Value;
                            }
                        }
                        else
                        {
                            // use the x value of the signal maximum as the right limit
                            SignalMaxModel signalMaxModel = AnalysisManager.Instance.Create(AnalysisModels.SignalMax) as SignalMaxModel;
                            signalMaxModel.SetInputData(null, zone, null, null, vars);
                            SignalMaxStep step = signalMaxModel.Step as SignalMaxStep;
                            if (step != null)
                            {
                                step.LimitParameters[(int)SignalMaxSignal.LimitL].Value = leftLimit;
                                step.LimitParameters[(int)SignalMaxSignal.LimitR].Value = rightLimit;
                                signalMaxModel.Start();
                                // Same as the minimum case: the x of the maximum replaces the
                                // right limit before the Onset2 step is configured.
                                rightLimit = step.OutputParameters[(int)SignalMaxSignal.XOfT].Value;
                            }
                        }

                        // The onset model also gets its input data set explicitly before the view
                        // initializes it. It uses a glass-tangent transition and a first-major
                        // onset tangent.
                        AnalysisModel model = AnalysisManager.Instance.Create(AnalysisModels.Onset2);
                        if (model != null)
                        {                         
                            model.SetInputData(null, zone, null, null, vars);
                            Onset2Step step = model.Step as Onset2Step;
                            if (step != null)
                            {                         
                                step.TransitionTangentType = TangentType.GlassTangent;
                                step.OnsetTangentType = TangentType.FirstMajor;
                                step.LimitParameters[(int)Onset2Signal.LimitL].Value = leftLimit;
                                step.LimitParameters[(int)Onset2Signal.LimitR].Value = rightLimit;
                            }
                        }

                        AnalysisModel newModel = view.CreateAndInitializeAnalysis(model);
                        view.UseUIThreadForNextAnalysis = true; // For some reason this randomly gets flipped so we turn it back
                        view.AcceptAnalysis();

                        if (AppliedPressed || !EnableDisableApply(null))
                        {
                            if (newModel != null)
                            {
                                newModel.EditingDisabled = true;
                            }
                        }
                        else
                        {
                            view.ExecuteCommand("AnalysisEdit");
                        }

                        if (newModel != null)
                        {
                            newModel.StateChanged += OnCalibrationAnalysisChng;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens a graph of the zone found by procedure id and attaches a SignalMin analysis
        /// between the given limits. The model is started before being handed to the view. Editing
        /// lock and subscription follow the same rules as the other Show* methods.
        /// </summary>
        protected void ShowSignalMinExperiment(Guid xVariable, Guid yVariable, Guid fileProcedureId, double leftLimit, double rightLimit)
        {
            if (AnalysisDocument != null)
            {
                if (AnalysisDocument != null)
                {
                    ResultsZone zone = AnalysisDocument.Results.GetZoneFromProcedureId(fileProcedureId);

                    GraphAxisDefaultsCollection axisDefaults = new GraphAxisDefaultsCollection();
                    axisDefaults.AddVariable((int)AnalysisAxis.Axx, xVariable); // x axis
                    axisDefaults.AddVariable((int)AnalysisAxis.Axy2, yVariable); // y axis

                    IDocViewApp app = MainApp.App as IDocViewApp;
                    if (app != null)
                    {
                        app.AddGraphView(AnalysisDocument, new List<Guid> { zone.Id }, axisDefaults);
                    }

                    IAnalyseableView view = AnalysisDocument.PhysicalViews.Last() as IAnalyseableView;
                    if (view != null)
                    {
                        AnalysisVariables vars = new AnalysisVariables(AnalysisAxesType.TimeTemperature);
                        vars[(int)AnalysisAxis.Axx] = xVariable;
                        vars[(int)AnalysisAxis.Axy] = yVariable;

                        SignalMinModel signalMinModel = AnalysisManager.Instance.Create(AnalysisModels.SignalMin) as SignalMinModel;
                        signalMinModel.SetInputData(null, zone, null, null, vars);
                        SignalMinStep step = signalMinModel.Step as SignalMinStep;
                        if (step != null)
                        {
                            step.LimitParameters[(int)SignalMinSignal.LimitL].Value = leftLimit;
                            step.LimitParameters[(int)SignalMinSignal.LimitR].Value = rightLimit;
                            signalMinModel.Start(); // requried so that we can calc the value later
                        }

                        AnalysisModel newModel = view.CreateAndInitializeAnalysis(signalMinModel);
                        view.UseUIThreadForNextAnalysis = true; // For some reason this randomly gets flipped so we turn it back
                        view.AcceptAnalysis();

                        if (AppliedPressed || !EnableDisableApply(null))
                        {
                            if (newModel != null)
                            {
                                newModel.EditingDisabled = true;
                            }
                        }
                        else
                        {
                            view.ExecuteCommand("AnalysisEdit");
                        }

                        if (newModel != null)
                        {
                            newModel.StateChanged += OnCalibrationAnalysisChng;
                        }
                    }
                }
            }
        }
                
        /// <summary>
        /// Same as ShowOnsetExperiment, but the caller's right limit is used unchanged instead of
        /// being replaced by a signal extremum. The Onset2 settings are identical.
        /// </summary>
        protected void ShowTGAOnsetExperiment(Guid xVariable, Guid yVariable, Guid fileProcedureId, double leftLimit, double rightLimit)
        {
            if (AnalysisDocument != null)
            {
                if (AnalysisDocument != null)
                {
                    ResultsZone zone = AnalysisDocument.Results.GetZoneFromProcedureId(fileProcedureId);

                    GraphAxisDefaultsCollection axisDefaults = new GraphAxisDefaultsCollection();
                    axisDefaults.AddVariable((int)AnalysisAxis.Axx, xVariable); // x axis
                    axisDefaults.AddVariable((int)AnalysisAxis.Axy2, yVariable); // y axis

                    IDocViewApp app = MainApp.App as IDocViewApp;
                    if (app != null)
                    {
                        app.AddGraphView(AnalysisDocument, new List<Guid> { zone.Id }, axisDefaults);
                    }

                    IAnalyseableView view = AnalysisDocument.PhysicalViews.Last() as IAnalyseableView;
                    if (view != null)
                    {
                        AnalysisVariables vars = new AnalysisVariables(AnalysisAxesType.TimeTemperature);
                        vars[(int)AnalysisAxis.Axx] = xVariable;
                        vars[(int)AnalysisAxis.Axy] = yVariable;

                        AnalysisModel model = AnalysisManager.Instance.Create(AnalysisModels.Onset2);
                        if (model != null)
                        {
                            model.SetInputData(null, zone, null, null, vars);
                            Onset2Step step = model.Step as Onset2Step;
                            if (step != null)
                            {
                                step.TransitionTangentType = TangentType.GlassTangent;
                                step.OnsetTangentType = TangentType.FirstMajor;
                                step.LimitParameters[(int)Onset2Signal.LimitL].Value = leftLimit;
                                step.LimitParameters[(int)Onset2Signal.LimitR].Value = rightLimit;
                            }
                        }

                        AnalysisModel newModel = view.CreateAndInitializeAnalysis(model);
                        view.UseUIThreadForNextAnalysis = true; // For some reason this randomly gets flipped so we turn it back
                        view.AcceptAnalysis();

                        if (AppliedPressed || !EnableDisableApply(null))
                        {
                            if (newModel != null)
                            {
                                newModel.EditingDisabled = true;
                            }
                        }
                        else
                        {
                            view.ExecuteCommand("AnalysisEdit");
                        }

                        if (newModel != null)
                        {
                            newModel.StateChanged += OnCalibrationAnalysisChng;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Fits a polynomial over the whole x range of a zone supplied by the caller rather than
        /// looked up. The term count comes from the first zone comment containing "Polynomial",
        /// whose second comma-separated field is parsed as an integer. For example, "Polynomial,4"
        /// gives 4 terms. The zone must carry such a comment, or the lookup and parse fail.
        /// </summary>
        protected void ShowPolynomialExperiment(Guid xVariable, Guid yVariable, ResultsZone zone)
        {
            if (AnalysisDocument != null)
            {
                if (AnalysisDocument != null)
                {
                    int termCount = int.Parse(zone.GetComments().Find(x => x.Contains("Polynomial")).Split(',')[1]);

                    GraphAxisDefaultsCollection axisDefaults = new GraphAxisDefaultsCollection();
                    axisDefaults.AddVariable((int)AnalysisAxis.Axx, xVariable); // x axis
                    axisDefaults.AddVariable((int)AnalysisAxis.Axy2, yVariable); // y axis

                    IDocViewApp app = MainApp.App as IDocViewApp;
                    if (app != null)
                    {
                        app.AddGraphView(AnalysisDocument, new List<Guid> { zone.Id }, axisDefaults);
                    }

                    IAnalyseableView view = AnalysisDocument.PhysicalViews.Last() as IAnalyseableView;
                    if (view != null)
                    {
                        AnalysisVariables vars = new AnalysisVariables(AnalysisAxesType.TimeTemperature);
                        vars[(int)AnalysisAxis.Axx] = xVariable;
                        vars[(int)AnalysisAxis.Axy] = yVariable;

                        PolynomialModel polyModel = AnalysisManager.Instance.Create(AnalysisModels.Polynomial) as PolynomialModel;
                        polyModel.SetInputData(null, zone, null, null, vars);
                        PolynomialStep step = polyModel.Step as PolynomialStep;
                        step.NumberOfTerms = termCount;
                        // The limits are the x values of the first and last matrix points. For a
                        // zone recorded from 30 to 300, the fit spans 30 to 300, whatever the scan
                        // direction.
                        step.LimitParameters[(int)PolynomialSignal.LimitL].Value = zone.Matrix.GetDouble(xVariable, 0);
                        step.LimitParameters[(int)PolynomialSignal.LimitR].Value = zone.Matrix.GetDouble(xVariable, zone.Matrix.PointCount - 1);

                        AnalysisModel newModel = view.CreateAndInitializeAnalysis(polyModel);
                        view.UseUIThreadForNextAnalysis = true; // For some reason this randomly gets flipped so we turn it back
                        view.AcceptAnalysis();

                        if (AppliedPressed || !EnableDisableApply(null))
                        {
                            if (newModel != null)
                            {
                                newModel.EditingDisabled = true;
                            }
                        }
                        else
                        {
                            view.ExecuteCommand("AnalysisEdit");
                        }

                        if (newModel != null)
                        {
                            newModel.StateChanged += OnCalibrationAnalysisChng;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handler attached by every Show* method to the analysis it creates. The base throws, so
        /// derived classes that show analyses must override it.
        /// </summary>
        protected virtual void OnCalibrationAnalysisChng(Object sender, AnalysisModelStateChangedEventArgs e)
        {
            throw new NotImplementedException("No implementation for OnCalibrationAnalysisChng in derived class");
        }

        /// <summary>
        /// Target of GoToCommand. The base throws, so a derived class whose view binds GoToCommand
        /// must override it.
        /// </summary>
        protected virtual void OnGoToCommand(object obj)
        {
            throw new NotImplementedException("No implementation for OnGoToCommand in derived class");
        }

        #region IDisposable
        /// <summary>
        /// The base has nothing to release. The method is virtual so derived classes can add their
        /// own cleanup.
        /// </summary>
        public virtual void Dispose()
        {
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        private bool _calIsApplied;

        /// <summary>
        /// CallerMemberName fills in the calling member's name when no argument is given. The
        /// setters here pass their names explicitly. Listeners receive this instance as the sender.
        /// </summary>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

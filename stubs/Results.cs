// Stand-in for the host's results handling: documents, results files, their scalars, zones,
// results log and change events, and the stored instrument records.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CalroVex.CommonComponents.General;
using CalroVex.CommonComponents.ResultsHandler;
using CalroVex.CommonComponents.ResultsHandler.InstrumentGeneral;
using CalroVex.MercuryCommonTestService;
using CalroVex.ThermalCommon.Calibration;

namespace CalroVex.CommonComponents.General
{
    /// <summary>
    /// The arguments of one change notification, which may tell of several changes.
    /// </summary>
    public class MultipleEventArgs : List<EventArgs>
    {
        public MultipleEventArgs(params EventArgs[] args) : base(args)
        {
        }
    }

    /// <summary>
    /// The change notifications of a document or scalar pool.
    /// </summary>
    public class ChangedEvents
    {
        public Action<object, MultipleEventArgs> OnChanged;

        public void Raise(object sender, EventArgs args)
        {
            OnChanged?.Invoke(sender, new MultipleEventArgs(args));
        }
    }

    public static class ScalarIds
    {
        public static readonly Guid RunDateTime = new Guid("5d0c6a51-2f0e-4b7a-9c43-0a6e1f3b8d21");
    }
}

namespace CalroVex.ThermalCommon
{
    public static class ThermalScalarIds
    {
        public static readonly Guid CalSetId = new Guid("0b8f3c2e-6a14-4d59-8e07-3f2d9a1c5b64");
        public static readonly Guid AutoAnalysisMode = new Guid("7e41d0a9-93c5-4f2b-a6d8-1c5e0b7f2a39");
        public static readonly Guid TransducerSerialNumber = new Guid("c3a95e17-4b2d-4e80-9f61-8d0a2b6c4e75");
    }
}

namespace CalroVex.CommonComponents.ResultsHandler
{
    public interface IAppDoc
    {
    }

    public interface IAppDocEx : IAppDoc
    {
        ChangedEvents Events { get; }
        bool IsRunning { get; }
    }

    public interface IResults
    {
        ResultsFile Results { get; }
    }

    public interface IResultsDoc : IAppDoc, IResults
    {
        IInstrument Instrument { get; }
        string FileName { get; set; }
        List<object> PhysicalViews { get; }
        bool Save();
    }

    public interface IHasResultsLog
    {
        ResultsLog ResultsLog { get; }
        void AddResultsLogRecord(byte level, int code, string text, string comment);
    }

    /// <summary>
    /// The log of what was done to a results document.
    /// </summary>
    public class ResultsLog
    {
        public bool SuppressComment { get; set; }
        public List<Tuple<byte, int, string, string>> Records { get; } = new List<Tuple<byte, int, string, string>>();
    }

    public class ResultsDocRunningStateChangedEventArgs : EventArgs
    {
    }

    public class ScalarChangedEventArgs : EventArgs
    {
        public ScalarChangedEventArgs(Guid scalarId)
        {
            ScalarId = scalarId;
        }

        public Guid ScalarId { get; }
    }

    /// <summary>
    /// An open results document, holding a results file, the instrument it came from and its
    /// views.
    /// </summary>
    public class ResultsDoc : IAppDocEx, IResultsDoc, IHasResultsLog
    {
        private bool _isRunning;

        public ResultsDoc(ResultsFile results, IInstrument instrument, string fileName)
        {
            Results = results;
            results.Doc = this;
            Instrument = instrument;
            FileName = fileName;
        }

        public ResultsFile Results { get; }
        public IInstrument Instrument { get; }
        public string FileName { get; set; }
        public List<object> PhysicalViews { get; } = new List<object>();
        public ChangedEvents Events { get; } = new ChangedEvents();
        public ResultsLog ResultsLog { get; } = new ResultsLog();

        /// <summary>
        /// Whether an experiment is running into this document; a change is notified.
        /// </summary>
        public bool IsRunning
        {
            get { return _isRunning; }
            set
            {
                if (_isRunning != value)
                {
                    _isRunning = value;
                    Events.Raise(this, new ResultsDocRunningStateChangedEventArgs());
                }
            }
        }

        public void AddResultsLogRecord(byte level, int code, string text, string comment)
        {
            ResultsLog.Records.Add(Tuple.Create(level, code, text, comment));
        }

        /// <summary>
        /// Writes the metadata and scalars to FileName, one "name=value" a line.
        /// </summary>
        /// <returns>false when the file could not be written</returns>
        public bool Save()
        {
            try
            {
                File.WriteAllLines(FileName, Results.Metadata.Select(x => x.Key + "=" + x.Value)
                    .Concat(Results.ScalarPool.MainBucket.Values.Select(x => x.Id + "=" + x.GetString())));
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// The content of a results file.
    /// </summary>
    public class ResultsFile
    {
        public IAppDoc Doc { get; set; }
        public ScalarPool ScalarPool { get; } = new ScalarPool();
        public Dictionary<string, string> Metadata { get; } = new Dictionary<string, string>();
        public List<object> Records { get; } = new List<object>();
        public object Sample { get; set; }
        public List<ResultsZone> Zones { get; } = new List<ResultsZone>();

        public ResultsZone GetZone(Guid id)
        {
            return Zones.FirstOrDefault(x => x.Id == id);
        }

        public ResultsZone GetZoneFromProcedureId(Guid procedureId)
        {
            return Zones.FirstOrDefault(x => x.ProcedureId == procedureId);
        }
    }

    /// <summary>
    /// The data of one procedure step: its points, by variable, and comments.
    /// </summary>
    public class ResultsZone
    {
        public Guid Id { get; } = Guid.NewGuid();
        public Guid ProcedureId { get; set; }
        public List<string> Comments { get; } = new List<string>();
        public ResultsMatrix Matrix { get; } = new ResultsMatrix();

        public List<string> GetComments()
        {
            return Comments;
        }
    }

    /// <summary>
    /// Each variable's values, one a point.
    /// </summary>
    public class ResultsMatrix : Dictionary<Guid, double[]>
    {
        public int PointCount => Count == 0 ? 0 : Values.First().Length;

        public double GetDouble(Guid variable, int point)
        {
            return this[variable][point];
        }
    }

    /// <summary>
    /// The scalars of a results file; setting one notifies the pool's change event.
    /// </summary>
    public class ScalarPool
    {
        public ScalarPool()
        {
            MainBucket = new ScalarBucket(this);
        }

        public ChangedEvents Events { get; } = new ChangedEvents();
        public ScalarBucket MainBucket { get; }
        public Scalar this[Guid id] => MainBucket[id];

        public bool ContainsScalar(Guid id)
        {
            return MainBucket.ContainsKey(id);
        }
    }

    public class ScalarBucket : Dictionary<Guid, Scalar>
    {
        private readonly ScalarPool _pool;

        public ScalarBucket(ScalarPool pool)
        {
            _pool = pool;
        }

        public bool Contains(Guid id)
        {
            return ContainsKey(id);
        }

        public void Add(Guid id)
        {
            Add(id, new Scalar(id, _pool));
        }
    }

    public class Scalar
    {
        private readonly ScalarPool _pool;

        public Scalar(Guid id, ScalarPool pool)
        {
            Id = id;
            _pool = pool;
        }

        public Guid Id { get; }
        public object Value { get; private set; }

        public string GetString()
        {
            return Convert.ToString(Value, CultureInfo.InvariantCulture);
        }

        public int GetInt()
        {
            return Convert.ToInt32(Value, CultureInfo.InvariantCulture);
        }

        public void SetValue(object value)
        {
            Value = value;
            _pool.Events.Raise(_pool, new ScalarChangedEventArgs(Id));
        }
    }
}

namespace CalroVex.Mercury.General
{
    /// <summary>
    /// A results file of the instrument, with the test it ran and the replies it stored.
    /// </summary>
    public class ResultsFileMercury : ResultsFile
    {
        public ITest TestObject { get; set; }
        public int InstrumentProtocolVersion { get; set; }
    }

    /// <summary>
    /// A results file of a calibration analysis, with its summaries.
    /// </summary>
    public class ResultsFileMercuryCalAnalysis : ResultsFileMercury
    {
        public List<ICalibrationSummaryBase> AnalysisSummaries { get; } = new List<ICalibrationSummaryBase>();
        public bool CalIsApplied { get; set; }
    }

    /// <summary>
    /// A reply of the instrument to a get command, stored in the results file.
    /// </summary>
    public class MercuryGetRecord
    {
        public int Substatus { get; set; }
        public List<byte> Data { get; set; }
    }
}

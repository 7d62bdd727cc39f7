// Stand-in for the host's analysis engine and graph views. Analyses hold their limits and
// settings; only the signal minimum and maximum are computed.
using System;
using System.Collections.Generic;
using System.Linq;
using CalroVex.CommonComponents.Analysis.Models;
using CalroVex.CommonComponents.Analysis.Models.Thermal2;
using CalroVex.CommonComponents.ResultsHandler;
using CalroVex.CommonComponents.Variables;

namespace CalroVex.CommonComponents.Analysis
{
    public enum AnalysisModels
    {
        Endset2,
        Onset2,
        PeakIntegration,
        SignalMin,
        SignalMax,
        Polynomial
    }

    public enum AnalysisAxis
    {
        Axx,
        Axy,
        Axy2
    }

    public enum AnalysisAxesType
    {
        TimeTemperature
    }

    public enum TangentType
    {
        GlassTangent,
        MaximumSlope,
        FirstMajor
    }

    public enum PeakIntegrationBaseline
    {
        Linear,
        Sigmoidal
    }

    public enum PeakIntegrationLinearBaseline
    {
        FirstOrder,
        SecondOrder
    }

    /// <summary>
    /// Makes analyses of a kind.
    /// </summary>
    public class AnalysisManager
    {
        public static AnalysisManager Instance { get; } = new AnalysisManager();

        public AnalysisModel Create(AnalysisModels kind)
        {
            switch (kind)
            {
                case AnalysisModels.Endset2:
                    return new AnalysisModel(new Endset2Step());
                case AnalysisModels.Onset2:
                    return new AnalysisModel(new Onset2Step());
                case AnalysisModels.PeakIntegration:
                    return new PeakIntegrationModel();
                case AnalysisModels.SignalMin:
                    return new SignalMinModel();
                case AnalysisModels.SignalMax:
                    return new SignalMaxModel();
                default:
                    return new PolynomialModel();
            }
        }
    }

    /// <summary>
    /// The graph axes and the variable that each shows.
    /// </summary>
    public class GraphAxisDefaultsCollection : Dictionary<int, Guid>
    {
        public void AddVariable(int axis, Guid variable)
        {
            this[axis] = variable;
        }
    }

    /// <summary>
    /// A view that analyses can be added to.
    /// </summary>
    public interface IAnalyseableView
    {
        bool UseUIThreadForNextAnalysis { get; set; }
        AnalysisModel CreateAndInitializeAnalysis(AnalysisModel model);
        void AcceptAnalysis();
        void ExecuteCommand(string command);
    }

    /// <summary>
    /// A graph of zones of a document, with the analyses accepted on it and the commands it ran.
    /// </summary>
    public class GraphView : IAnalyseableView
    {
        private AnalysisModel _newAnalysis;

        public GraphView(List<Guid> zoneIds, GraphAxisDefaultsCollection axisDefaults)
        {
            ZoneIds = zoneIds;
            AxisDefaults = axisDefaults;
        }

        public List<Guid> ZoneIds { get; }
        public GraphAxisDefaultsCollection AxisDefaults { get; }
        public List<AnalysisModel> Analyses { get; } = new List<AnalysisModel>();
        public List<string> Commands { get; } = new List<string>();
        public bool UseUIThreadForNextAnalysis { get; set; }

        public AnalysisModel CreateAndInitializeAnalysis(AnalysisModel model)
        {
            _newAnalysis = model;
            return model;
        }

        public void AcceptAnalysis()
        {
            Analyses.Add(_newAnalysis);
        }

        public void ExecuteCommand(string command)
        {
            Commands.Add(command);
        }
    }
}

namespace CalroVex.CommonComponents.Variables
{
    using CalroVex.CommonComponents.Analysis;

    /// <summary>
    /// The variable of each analysis axis.
    /// </summary>
    public class AnalysisVariables : Dictionary<int, Guid>
    {
        public AnalysisVariables(AnalysisAxesType axesType)
        {
        }
    }
}

namespace CalroVex.CommonComponents.Analysis.Models
{
    public class AnalysisModelStateChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// An analysis: its step's settings and results, over a zone's data.
    /// </summary>
    public class AnalysisModel
    {
        private ResultsZone _zone;
        private AnalysisVariables _variables;

        public AnalysisModel(AnalysisStep step)
        {
            Step = step;
        }

        public AnalysisStep Step { get; }
        public bool EditingDisabled { get; set; }
        public event EventHandler<AnalysisModelStateChangedEventArgs> StateChanged;

        public void SetInputData(object source, ResultsZone zone, object zones, object options, AnalysisVariables variables)
        {
            _zone = zone;
            _variables = variables;
        }

        /// <summary>
        /// Computes the step and tells of the new state.
        /// </summary>
        public void Start()
        {
            Step.Compute(_zone, _variables);
            StateChanged?.Invoke(this, new AnalysisModelStateChangedEventArgs());
        }
    }
}

namespace CalroVex.CommonComponents.Analysis.Models.Thermal2
{
    using CalroVex.CommonComponents.Analysis;

    public class AnalysisParameter
    {
        public double Value { get; set; }
    }

    /// <summary>
    /// An analysis step's limits and outputs, indexed by its signal enumeration.
    /// </summary>
    public class AnalysisStep
    {
        public AnalysisParameter[] LimitParameters { get; } = Enumerable.Range(0, 3).Select(x => new AnalysisParameter()).ToArray();
        public AnalysisParameter[] OutputParameters { get; } = Enumerable.Range(0, 3).Select(x => new AnalysisParameter()).ToArray();

        public virtual void Compute(ResultsZone zone, AnalysisVariables variables)
        {
        }
    }

    public enum Endset2Signal
    {
        LimitL,
        LimitR,
        LimitR2
    }

    public enum Onset2Signal
    {
        LimitL,
        LimitR
    }

    public enum PeakIntegrationSignal
    {
        LimitL,
        LimitR
    }

    public enum SignalMinSignal
    {
        LimitL,
        LimitR,
        XOfT
    }

    public enum SignalMaxSignal
    {
        LimitL,
        LimitR,
        XOfT
    }

    public enum PolynomialSignal
    {
        LimitL,
        LimitR
    }

    public class Endset2Step : AnalysisStep
    {
        public TangentType TransitionTangentType { get; set; }
        public TangentType EndsetTangentType { get; set; }
    }

    public class Onset2Step : AnalysisStep
    {
        public TangentType TransitionTangentType { get; set; }
        public TangentType OnsetTangentType { get; set; }
    }

    public class PeakIntegrationStep : AnalysisStep
    {
        public PeakIntegrationBaseline BaselineType { get; set; }
        public PeakIntegrationLinearBaseline LinearBaselineType { get; set; }
        public bool CalculateOnset { get; set; }
        public TangentType OnsetType { get; set; }
    }

    public class PolynomialStep : AnalysisStep
    {
        public int NumberOfTerms { get; set; }
    }

    /// <summary>
    /// Finds the x of the least (sign 1) or greatest (sign -1) y among the points whose x lies
    /// between the limits; NaN when there is none.
    /// </summary>
    public class SignalExtremeStep : AnalysisStep
    {
        private readonly int _sign;

        protected SignalExtremeStep(int sign)
        {
            _sign = sign;
        }

        public override void Compute(ResultsZone zone, AnalysisVariables variables)
        {
            Guid x = variables[(int)AnalysisAxis.Axx];
            Guid y = variables[(int)AnalysisAxis.Axy];
            var inside = Enumerable.Range(0, zone.Matrix.PointCount)
                .Where(i => zone.Matrix.GetDouble(x, i) >= LimitParameters[0].Value && zone.Matrix.GetDouble(x, i) <= LimitParameters[1].Value)
                .OrderBy(i => _sign * zone.Matrix.GetDouble(y, i))
                .ToList();
            OutputParameters[2].Value = inside.Count == 0 ? double.NaN : zone.Matrix.GetDouble(x, inside[0]);
        }
    }

    public class SignalMinStep : SignalExtremeStep
    {
        public SignalMinStep() : base(1)
        {
        }
    }

    public class SignalMaxStep : SignalExtremeStep
    {
        public SignalMaxStep() : base(-1)
        {
        }
    }

    public class PeakIntegrationModel : AnalysisModel
    {
        public PeakIntegrationModel() : base(new PeakIntegrationStep())
        {
        }
    }

    public class SignalMinModel : AnalysisModel
    {
        public SignalMinModel() : base(new SignalMinStep())
        {
        }
    }

    public class SignalMaxModel : AnalysisModel
    {
        public SignalMaxModel() : base(new SignalMaxStep())
        {
        }
    }

    public class PolynomialModel : AnalysisModel
    {
        public PolynomialModel() : base(new PolynomialStep())
        {
        }
    }
}

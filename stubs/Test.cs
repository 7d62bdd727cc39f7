// Stand-in for the instrument's test service and its command replies: the test that a results
// file ran (sample, pan, procedure segments) and the gas-delivery replies stored with it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CalroVex.InstrumentMercuryTypes.Actions.Commands.GDM;
using CalroVex.MercuryCommonTestService.Model;

namespace CalroVex.MercuryCommonTestService
{
    public static class Enums
    {
        public enum SegmentType
        {
            Isothermal,
            Ramp,
            Equilibrate,
            BlendedGasFlow
        }
    }

    /// <summary>
    /// A test as the instrument ran it.
    /// </summary>
    public interface ITest : IDisposable
    {
        string SampleName { get; }
        string Project { get; }
        string Operator { get; }
        string Comments { get; }
        Pan SelectedPanType { get; }
        Procedure Procedure { get; }
    }

    public interface ISegment
    {
        Enums.SegmentType Type { get; }
        string AsString { get; }
    }

    /// <summary>
    /// Gives the sample's text for printing and copying.
    /// </summary>
    public interface IPrintSampleText
    {
        string GetSampleText();
    }
}

namespace CalroVex.MercuryCommonTestService.Model
{
    public class SampleThermal
    {
        public double SampleSize { get; set; }
        public string Name { get; set; }
        public string Operator { get; set; }
        public string Project { get; set; }
        public string Notes { get; set; }
    }

    public class Pan
    {
        public string UserDescription { get; set; }
    }

    public class Procedure
    {
        public ObservableCollection<ISegment> Segments { get; } = new ObservableCollection<ISegment>();
    }

    public class MercuryTest : ITest
    {
        public string SampleName { get; set; }
        public string Project { get; set; }
        public string Operator { get; set; }
        public string Comments { get; set; }
        public Pan SelectedPanType { get; set; } = new Pan();
        public Procedure Procedure { get; } = new Procedure();
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    public class Segment : ISegment
    {
        public Segment(Enums.SegmentType type, string text)
        {
            Type = type;
            AsString = text;
        }

        public Enums.SegmentType Type { get; }
        public string AsString { get; protected set; }
    }

    /// <summary>
    /// A segment that sets the flow of a blend of gases; its text names the gases.
    /// </summary>
    public class BlendedGasFlowSegment : Segment
    {
        public BlendedGasFlowSegment() : base(Enums.SegmentType.BlendedGasFlow, "Blended gas flow")
        {
        }

        public void UpdateGasStrings(MercurySourceTwoGasType sourceOne, MercurySourceTwoGasType sourceTwo, MercurySourceTwoGasType gasThree, MercurySourceTwoGasType gasFour)
        {
            AsString = string.Format("Blended gas flow: gas 1 {0}, gas 2 {1}, gas 3 {2}, gas 4 {3}", sourceOne, sourceTwo, gasThree, gasFour);
        }
    }
}

namespace CalroVex.InstrumentMercuryTypes.Actions.Commands.GDM
{
    public enum MercurySourceTwoGasType
    {
        None,
        Nitrogen,
        Helium,
        Air,
        Argon,
        Oxygen
    }

    /// <summary>
    /// A reply that tells a gas type: its payload starts with the type as a 32-bit little-endian
    /// number.
    /// </summary>
    public class MercuryGasTypeResponse
    {
        public MercurySourceTwoGasType GasType { get; private set; }

        public void FromBinary(List<byte> data, int protocolVersion, out Exception exception)
        {
            exception = null;
            if (data.Count < 4)
            {
                exception = new ArgumentException("The reply holds " + data.Count + " bytes, too few for a gas type.");
                return;
            }
            GasType = (MercurySourceTwoGasType)(data[0] | data[1] << 8 | data[2] << 16 | data[3] << 24);
        }
    }

    public class MercuryGDMGetSourceOneGasResponse : MercuryGasTypeResponse
    {
        public MercurySourceTwoGasType SourceOneSampleGas => GasType;
    }

    public class MercuryGDMGetSourceTwoGasTypeResponse : MercuryGasTypeResponse
    {
        public MercurySourceTwoGasType SourceTwoSampleGas => GasType;
    }
}

namespace CalroVex.InstrumentMercuryTypes.Actions.Commands.BlendingGDM
{
    public enum BlendingChannelSelectionEnum
    {
        SourceOne,
        SourceTwo,
        GasThree,
        GasFour
    }

    public class MercuryBlendingGDMGetGas3TypeResponse : GDM.MercuryGasTypeResponse
    {
    }

    public class MercuryBlendingGDMGetGas4TypeResponse : GDM.MercuryGasTypeResponse
    {
    }
}

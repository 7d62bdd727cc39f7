// Stand-in for the instrument plug-in and its device: the instrument's model, serial number,
// connection, temperature calibration standards (kept in a file) and applied calibration.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CalroVex.CommonComponents.ResultsHandler.InstrumentGeneral;
using CalroVex.InstrumentSupport;
using CalroVex.MercuryCommonApplicationService;
using CalroVex.MercuryDeviceSupport;
using CalroVex.ThermalCommon.Calibration;

namespace CalroVex.CommonComponents.ResultsHandler.InstrumentGeneral
{
    /// <summary>
    /// An instrument known to the host.
    /// </summary>
    public interface IInstrument
    {
    }
}

namespace CalroVex.InstrumentSupport
{
    public enum InstrumentType
    {
        DSC250,
        DSC2500,
        TPA2500,
        DSC3
    }

    /// <summary>
    /// The models a results file can come from; THERMAL when it is not known.
    /// </summary>
    public enum InstrumentModels
    {
        THERMAL,
        DSC250,
        DSC2500,
        TPA2500,
        DSC3
    }

    /// <summary>
    /// The instrument's device as it answers to the plug-in.
    /// </summary>
    public interface IMercuryInstrument
    {
        string SerialNumber { get; }
        bool IsConnected { get; }
        string GetInstrumentTypeUserString { get; }
        MercuryCortex Cortex { get; }
    }

    /// <summary>
    /// The instrument's controller settings.
    /// </summary>
    public class MercuryCortex
    {
        public bool IsDtaEnabled { get; set; }
    }

    /// <summary>
    /// A device of the given model, connected unless told otherwise.
    /// </summary>
    public class MercuryInstrument : IMercuryInstrument
    {
        public MercuryInstrument(InstrumentType instrumentType)
        {
            GetInstrumentTypeUserString = instrumentType.ToString();
        }

        public string SerialNumber { get; set; } = "";
        public bool IsConnected { get; set; } = true;
        public string GetInstrumentTypeUserString { get; }
        public MercuryCortex Cortex { get; } = new MercuryCortex();
    }
}

namespace CalroVex.MercuryDeviceSupport
{
    /// <summary>
    /// The factory temperature standards, and UserStandard for those a user adds.
    /// </summary>
    public enum DefaultStandardsEnum
    {
        UserStandard,
        Indium,
        Tin,
        Lead,
        Zinc,
        Nickel
    }

    /// <summary>
    /// A temperature standard with its default values and the values the user set.
    /// </summary>
    public class MercuryTemperatureKCellStandard
    {
        public MercuryTemperatureKCellStandard(DefaultStandardsEnum standard, string name, float temperature, float enthalpy)
        {
            Standard = standard;
            UserName = name;
            UserTemperature = DefaultTemperature = temperature;
            UserEnthalpy = DefaultEnthalpy = enthalpy;
        }

        public DefaultStandardsEnum Standard { get; }
        public string UserName { get; set; }
        public bool IsCurie { get; set; }
        public float UserTemperature { get; set; }
        public float DefaultTemperature { get; set; }
        public float UserEnthalpy { get; set; }
        public float DefaultEnthalpy { get; set; }
        public bool HasUserModifiedTemp => UserTemperature != DefaultTemperature;
        public bool HasUserModifiedEnthalpy => UserEnthalpy != DefaultEnthalpy;
    }
}

namespace CalroVex.Mercury.General
{
    /// <summary>
    /// The instrument plug-in. It keeps its temperature standards as the lines of its standards
    /// file: read from that file when it exists, else made from the factory table.
    /// </summary>
    public class TriosMercuryCommonInstrument : IInstrument
    {
        private readonly string _standardsFile;
        private string[] _standards;

        public TriosMercuryCommonInstrument(InstrumentType instrumentType, string standardsFile)
        {
            InstrumentType = instrumentType;
            _standardsFile = standardsFile;
            TheMercuryInstrument = new MercuryInstrument(instrumentType);
            _standards = File.Exists(standardsFile) ? File.ReadAllLines(standardsFile) : FactoryStandards().Select(WriteStandard).ToArray();
        }

        public InstrumentType InstrumentType { get; }
        public IMercuryInstrument TheMercuryInstrument { get; set; }
        public string SerialNumber => TheMercuryInstrument.SerialNumber;
        public IApplicationService TheApplicationService { get; set; } = new ApplicationService();

        /// <summary>
        /// The calibration last applied.
        /// </summary>
        public List<ICalibrationSummaryBase> Calibration { get; private set; }

        /// <summary>
        /// The standards; each get makes them anew, so a caller's changes stay its own until it
        /// sets them.
        /// </summary>
        public List<MercuryTemperatureKCellStandard> TemperatureStandardsList
        {
            get { return _standards.Select(ReadStandard).ToList(); }
            set { _standards = value.Select(WriteStandard).ToArray(); }
        }

        public void SaveTempStandardTableToFile()
        {
            File.WriteAllLines(_standardsFile, _standards);
        }

        /// <summary>
        /// Takes the calibration when the device is connected.
        /// </summary>
        public bool ApplyCalibration(List<ICalibrationSummaryBase> summaries, bool persist)
        {
            if (!TheMercuryInstrument.IsConnected)
            {
                return false;
            }
            Calibration = summaries.ToList();
            return true;
        }

        private static string WriteStandard(MercuryTemperatureKCellStandard x)
        {
            Func<float, string> number = value => value.ToString("R", CultureInfo.InvariantCulture);
            return string.Join("\t", x.Standard, x.UserName, x.IsCurie, number(x.DefaultTemperature), number(x.UserTemperature), number(x.DefaultEnthalpy), number(x.UserEnthalpy));
        }

        private static MercuryTemperatureKCellStandard ReadStandard(string line)
        {
            string[] fields = line.Split('\t');
            Func<int, float> number = i => float.Parse(fields[i], CultureInfo.InvariantCulture);
            return new MercuryTemperatureKCellStandard((DefaultStandardsEnum)Enum.Parse(typeof(DefaultStandardsEnum), fields[0]), fields[1], number(3), number(5))
            {
                IsCurie = bool.Parse(fields[2]),
                UserTemperature = number(4),
                UserEnthalpy = number(6)
            };
        }

        private static IEnumerable<MercuryTemperatureKCellStandard> FactoryStandards()
        {
            yield return new MercuryTemperatureKCellStandard(DefaultStandardsEnum.Indium, "Indium", 156.6f, 28.71f);
            yield return new MercuryTemperatureKCellStandard(DefaultStandardsEnum.Tin, "Tin", 231.93f, 60.46f);
            yield return new MercuryTemperatureKCellStandard(DefaultStandardsEnum.Lead, "Lead", 327.46f, 23.01f);
            yield return new MercuryTemperatureKCellStandard(DefaultStandardsEnum.Zinc, "Zinc", 419.47f, 107.5f);
            yield return new MercuryTemperatureKCellStandard(DefaultStandardsEnum.Nickel, "Nickel", 358.28f, 0) { IsCurie = true };
        }
    }

    /// <summary>
    /// The pan types, by number.
    /// </summary>
    public static class MercuryPanTypes
    {
        private static readonly string[] Names = { "Aluminum", "Hermetic Aluminum", "Platinum", "Ceramic" };

        public static string GetName(int panType)
        {
            return panType >= 0 && panType < Names.Length ? Names[panType] : "Unknown";
        }
    }

    public enum MercuryTestMode
    {
        Standard,
        Modulated
    }
}

namespace CalroVex.ThermalCommon.Calibration
{
    /// <summary>
    /// The outcome of one calibration analysis.
    /// </summary>
    public interface ICalibrationSummaryBase
    {
        string Name { get; set; }
        string Description { get; }
        string InstrumentSerial { get; }
        double LowerTemp { get; }
        double UpperTemp { get; }
        double HeatingRate { get; }
        int PanType { get; }
        string GasType { get; }
        string LocalizedType { get; }
    }

    public class CalibrationSummary : ICalibrationSummaryBase
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string InstrumentSerial { get; set; }
        public double LowerTemp { get; set; }
        public double UpperTemp { get; set; }
        public double HeatingRate { get; set; }
        public int PanType { get; set; }
        public string GasType { get; set; }
        public string LocalizedType { get; set; }
    }
}

namespace CalroVex.MercuryCommonCalibrationService
{
    /// <summary>
    /// What to do with a calibration once its analysis ran.
    /// </summary>
    public enum AutoCalAction
    {
        NoAction,
        Apply
    }
}

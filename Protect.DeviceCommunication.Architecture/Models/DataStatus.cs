/*
 * Groups status readings as plain get/set properties with no logic or range checks, so each value
 * stays exactly as assigned. A new instance holds zero, false or null everywhere except the two
 * timestamp properties, which start as zero-filled byte grids of 6 by 3 and 4 by 3.
 */
using Protect.DeviceCommunication.Architecture.Models.Enums;

namespace Protect.DeviceCommunication.Architecture.Models
{
    public class DataStatus
    {
        public int FluidLevel { get; set; }
        public int FluidStatus { get; set; }
        /// <summary>
        /// There are four ShotsLeft counters, the same count as the four ShotTriggered flags and
        /// the four rows of ShotTriggeredChangeTimestamp.
        /// </summary>
        public int ShotsLeft_Mandatory { get; set; }
        public int ShotsLeft_AUX_1 { get; set; }
        public int ShotsLeft_AUX_2 { get; set; }
        public int ShotsLeft_AUX_3 { get; set; }
        public int BatteryVoltageMv { get; set; }
        public bool BatteryCharging { get; set; }
        public int BatteryHealth { get; set; }
        public bool BatteryDetected { get; set; }
        public int BatteryLoadTest_Vdiff_mV { get; set; }
        public int BatteryLoadTest_Vload_mV { get; set; }
        public int BatteryLoadTest_Vfloat_mV { get; set; }
        public bool HeaterActive { get; set; }
        public bool Mains { get; set; }
        public bool InternalTamperState { get; set; }
        public byte PumpPower { get; set; }
        public byte HeaterPower { get; set; }
        /// <summary>
        /// Setting ZeroCrossDiagnosticsAvailable does not change the ZeroCross fields after it.
        /// HeaterThermalDiagnosticsAvailable likewise leaves the heater fields alone, so each flag
        /// and its fields are set independently.
        /// </summary>
        public bool ZeroCrossDiagnosticsAvailable { get; set; }
        public ushort ZeroCrossLastCount { get; set; }
        public ushort ZeroCrossMinCount { get; set; }
        public ushort ZeroCrossMaxCount { get; set; }
        public ushort ZeroCrossInvalidWindows { get; set; }
        /// <summary>
        /// As a uint the total count reaches 4294967295, while the ushort last, min and max counts
        /// stop at 65535.
        /// </summary>
        public uint ZeroCrossTotalCount { get; set; }
        public bool ZeroCrossStable { get; set; }
        public bool ZeroCrossSimulationActive { get; set; }
        public byte ZeroCrossSimulationProfile { get; set; }
        public byte ZeroCrossSimulationRemainingSeconds { get; set; }
        public byte ZeroCrossTriacOffDelayTicks { get; set; }
        public bool HeaterThermalDiagnosticsAvailable { get; set; }
        /// <summary>
        /// HeaterLastTemperatureRise_x10 is a signed short, so it accepts negative values down to
        /// -32768.
        /// </summary>
        public short HeaterLastTemperatureRise_x10 { get; set; }
        public byte HeaterLastTemperatureRisePowerPercent { get; set; }
        public byte HeaterSlowHeatRetryCount { get; set; }
        public byte HeaterSlowHeatRetryMaximum { get; set; }
        public bool HeaterLastTemperatureRiseValid { get; set; }
        public ushort HeaterMeasurementSequence { get; set; }
        public double TemperatureHeater { get; set; }
        public double TemperaturePcb { get; set; }
        public bool DigIn1Active { get; set; }
        public bool DigIn2Active { get; set; }
        public bool DigIn3Active { get; set; }
        public bool DigIn4Active { get; set; }
        public bool DigIn5Active { get; set; }
        public bool DigIn6Active { get; set; }
        public bool DigIn7Active { get; set; }
        public bool DigIn8Active { get; set; }
        public bool DigIn1VoltageApplied { get; set; }
        public bool DigIn2VoltageApplied { get; set; }
        public bool DigIn3VoltageApplied { get; set; }
        public bool DigIn4VoltageApplied { get; set; }
        public bool DigIn5VoltageApplied { get; set; }
        public bool DigIn6VoltageApplied { get; set; }
        public bool DigIn7VoltageApplied { get; set; }
        public bool DigIn8VoltageApplied { get; set; }
        public bool DigOut1Active { get; set; }
        public bool DigOut2Active { get; set; }
        public bool DigOut3Active { get; set; }
        public bool DigOut4Active { get; set; }
        public bool DigOut5Active { get; set; }
        public bool DigOut6Active { get; set; }
        public bool DigOut7Active { get; set; }
        public bool DigOut8Active { get; set; }
        public byte StatusMain { get; set; }
        public byte StatusFog { get; set; }
        public bool ServiceMode { get; set; }
        /// <summary>
        /// All RTC fields start at zero, and new DateTime(RtcYear, RtcMonth, RtcDay) throws
        /// ArgumentOutOfRangeException when the month or day is 0, so an unfilled instance cannot
        /// be converted as it is.
        /// </summary>
        public ushort RtcYear { get; set; }
        public byte RtcMonth { get; set; }
        public byte RtcDay { get; set; }
        public byte RtcWeekday { get; set; }
        public byte RtcHour { get; set; }
        public byte RtcMinute { get; set; }
        public byte RtcSecond { get; set; }
        public uint Errors { get; set; }
        public uint Warnings { get; set; }
        /// <summary>
        /// These date parts are uint, while DateTime constructors take int, so building a DateTime
        /// from them needs a cast.
        /// </summary>
        public uint LastService_Year { get; set; }
        public uint LastService_Month { get; set; }
        public uint LastService_Day { get; set; }
        public uint LastFluidChange_Year { get; set; }
        public uint LastFluidChange_Month { get; set; }
        public uint LastFluidChange_Day { get; set; }
        public uint LastBatteryChange_Year { get; set; }
        public uint LastBatteryChange_Month { get; set; }
        public uint LastBatteryChange_Day { get; set; }
        public byte InputDisableFunctionality { get; set; }
        public byte InputPrimaryFunctionality { get; set; }
        public byte InputSecondaryFunctionality { get; set; }
        public byte InputFireFunctionality { get; set; }
        public byte InputTamperFunctionality { get; set; }
        public byte InputAUXFunctionality { get; set; }
        public bool ShotTriggered_Mandatory { get; set; }
        public bool ShotTriggered_Optional_1 { get; set; }
        public bool ShotTriggered_Optional_2 { get; set; }
        public bool ShotTriggered_Optional_3 { get; set; }
        /// <summary>
        /// Six rows of three bytes, the same count as the six Input...Functionality properties
        /// above. The public setter lets a caller swap in another shape, after which indexing up to
        /// [5,2] can throw IndexOutOfRangeException.
        /// </summary>
        public byte[,] TriggerChangeTimestamp { get; set; } = new byte[6, 3];
        /// <summary>
        /// Four rows of three bytes, as many rows as there are ShotTriggered flags.
        /// </summary>
        public byte[,] ShotTriggeredChangeTimestamp { get; set; } = new byte[4, 3];
        public uint Lifetime_ON_Seconds { get; set; }
        public uint Lifetime_Heat_Seconds { get; set; }
        /// <summary>
        /// Unlike the two uint lifetime counters, Lifetime_Shots is a ushort and holds at most
        /// 65535.
        /// </summary>
        public ushort Lifetime_Shots { get; set; }
        public byte u8IP_ConnectionStatus { get; set; }
        /// <summary>
        /// The strIP_ strings start as null rather than empty until they are assigned.
        /// </summary>
        public string strIP_IP { get; set; }
        public string strIP_Gateway { get; set; }
        public string strIP_Netmask { get; set; }
        public string strIP_DNS_1 { get; set; }
        public string strIP_DNS_2 { get; set; }
    }
}

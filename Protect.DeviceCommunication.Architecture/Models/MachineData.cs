namespace Protect.DeviceCommunication.Architecture.Models
{
    /// <summary>
    /// Represents the data of a machine, including machine ID, name, PCB ID, serial number, fluid volume, heating and shot times, temperature settings, DIP switch fog amounts, standby power, event logs, etc.
    /// </summary>
    public class MachineData
    {
        /// <summary>
        /// The ID of the machine.
        /// </summary>
        public byte MachineId { get; set; }

        /// <summary>
        /// The name of the machine.
        /// </summary>
        public string MachineName { get; set; }

        /// <summary>
        /// The PCB ID of the machine.
        /// </summary>
        public byte PcbId { get; set; }

        /// <summary>
        /// The serial number of the machine.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// The serial number of the machine.
        /// </summary>
        public string MachineSerialNumber { get; set; }

        /// <summary>
        /// The software version of the machine.
        /// </summary>
        public string SoftwareVersion { get; set; }

        /// <summary>
        /// The hardware version of the machine.
        /// </summary>
        public byte HardwareVersion { get; set; }

        /// <summary>
        /// The heat rod power of the machine in watts.
        /// </summary>
        public ushort HeatRodPowerW { get; set; }

        /// <summary>
        /// The standby power of the machine in watts.
        /// </summary>
        public byte StandbyPowerW { get; set; }

        /// <summary>
        /// The mains supply voltage of the machine in volts AC.
        /// </summary>
        public byte MainsPowerVac { get; set; }

        /// <summary>
        /// The fluid volume used for a full shot in milliliters.
        /// </summary>
        public ushort FluidUsedFullShotMl { get; set; }

        /// <summary>
        /// The type of fluid used in the machine.
        /// </summary>
        public byte FluidType { get; set; }

        /// <summary>
        /// The maximum fog volume for a standard shot in cubic meters.
        /// </summary>
        public ushort MaxFogVolumeStdShotM3 { get; set; }

        /// <summary>
        /// The current fluid volume in the machine in milliliters.
        /// </summary>
        public ushort FluidVolume { get; set; }

        /// <summary>
        /// The heating time from cold in minutes.
        /// </summary>
        public byte HeatingTimeFromColdMin { get; set; }

        /// <summary>
        /// The heating time from max shot in minutes.
        /// </summary>
        public byte HeatingTimeFromMaxShotMin { get; set; }

        /// <summary>
        /// The shot time for a standard shot in seconds.
        /// </summary>
        public byte ShotTimeStdShotSec { get; set; }

        /// <summary>
        /// The temperature setpoint of the machine.
        /// </summary>
        public ushort TempSetpoint { get; set; }

        /// <summary>
        /// The temperature at which the machine starts.
        /// </summary>
        public ushort TempStartReg { get; set; }

        /// <summary>
        /// The temperature at which the machine stops.
        /// </summary>
        public ushort TempStopReg { get; set; }

        /// <summary>
        /// The maximum temperature for generating fog.
        /// </summary>
        public ushort TempMaxFog { get; set; }

        /// <summary>
        /// The maximum allowable temperature before triggering an alarm.
        /// </summary>
        public ushort TempMaxAlarm { get; set; }

        /// <summary>
        /// Fog amount for DIP switch 0.
        /// </summary>
        public byte Dip0FogAmount { get; set; }

        /// <summary>
        /// Fog amount for DIP switch 1.
        /// </summary>
        public byte Dip1FogAmount { get; set; }

        /// <summary>
        /// Fog amount for DIP switch 2.
        /// </summary>
        public byte Dip2FogAmount { get; set; }

        /// <summary>
        /// Fog amount for DIP switch 3.
        /// </summary>
        public byte Dip3FogAmount { get; set; }

        /// <summary>
        /// Fog amount for DIP switch 4.
        /// </summary>
        public byte Dip4FogAmount { get; set; }

        /// <summary>
        /// Fog amount for DIP switch 5.
        /// </summary>
        public byte Dip5FogAmount { get; set; }

        /// <summary>
        /// Fog amount for DIP switch 6.
        /// </summary>
        public byte Dip6FogAmount { get; set; }

        /// <summary>
        /// Fog amount for DIP switch 7.
        /// </summary>
        public byte Dip7FogAmount { get; set; }

        /// <summary>
        /// DIP switch for turbo mode.
        /// </summary>
        public byte DipTurbo { get; set; }

        /// <summary>
        /// DIP switch for miscellaneous configuration.
        /// </summary>
        public byte DipMisc { get; set; }

        /// <summary>
        /// Standby power consumption of the machine when heat disable is low (in watts).
        /// </summary>
        public byte HeatDisableLowStandbyPowerW { get; set; }

        /// <summary>
        /// Time required to reheat the fog generator when Heat Disable Low is active (in minutes).
        /// </summary>
        public byte HeatDisableLowStandbyHeatupTimeMin { get; set; }

        /// <summary>
        /// Standby power consumption of the machine when heat Disable Lowest is active (in watts).
        /// </summary>
        public byte HeatDisableLowestStandbyPowerW { get; set; }

        /// <summary>
        /// Time required to reheat the fog generator when Heat Disable Lowest is active (in minutes).
        /// </summary>
        public byte HeatDisableLowestStandbyHeatupTimeMin { get; set; }

        /// <summary>
        /// Pulse time configuration for DIP 6.
        /// </summary>
        public byte PulseTime_DIP_6 { get; set; }

        /// <summary>
        /// Pulse time configuration for DIP 7.
        /// </summary>
        public byte PulseTime_DIP_7 { get; set; }

        /// <summary>
        /// Maximum volume configuration for standard mode.
        /// </summary>
        public ushort MaxVolumeShotType_Standard { get; set; }

        /// <summary>
        /// Maximum volume configuration for turbo mode.
        /// </summary>
        public ushort MaxVolumeShotType_Turbo { get; set; }

        /// <summary>
        /// Maximum volume configuration for panic mode.
        /// </summary>
        public ushort MaxVolumeShotType_Panic { get; set; }

        /// <summary>
        /// Maximum volume configuration for warning mode.
        /// </summary>
        public ushort MaxVolumeShotType_Warning { get; set; }

        /// <summary>
        /// Future use.
        /// </summary>
        public ushort MaxVolumeShotType_Future_1 { get; set; }

        /// <summary>
        /// Future use.
        /// </summary>
        public ushort MaxVolumeShotType_Future_2 { get; set; }

        /// <summary>
        /// Future use.
        /// </summary>
        public ushort MaxVolumeShotType_Future_3 { get; set; }

        /// <summary>
        /// Future use.
        /// </summary>
        public ushort MaxVolumeShotType_Future_4 { get; set; }

        /// <summary>
        /// The system report text.
        /// </summary>
        public string strSystemReportText { get; set; }

        /// <summary>
        /// Indicates whether a new system report is available.
        /// </summary>
        public int iNewSystemReportAvailable { get; set; }

        /// <summary>
        /// Array of event logs.
        /// </summary>
        public EventLogData[] EventLogs { get; } = new EventLogData[1024];
    }
}

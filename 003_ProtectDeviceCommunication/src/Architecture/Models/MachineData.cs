using Protect.DeviceCommunication.Architecture.Models.Enums;
using System;

namespace Protect.DeviceCommunication.Architecture.Models
{
    // System information
    public class MachineData
    {
        // Machine
        public byte MachineId { get; set; }
        public byte PcbId { get; set; }
        // Software version
        public string SoftwareVersion { get; set; }
        // Hardware version
        public byte HardwareVersion { get; set; }
        public ushort HeatRodPowerW { get; set; }

        public byte StandbyPowerW { get; set; }

        public byte MainsPowerVac { get; set; }
        // SN
        public string SerialNumber { get; set; }
        public string MachineSerialNumber { get; set; }
        // UID
        public byte[] Uid { get; set; }
        // Fog con name
        public string MachineName { get; set; }
        // Fluid
        public ushort FluidUsedFullShotMl { get; set; }
        public byte FluidType { get; set; }
        public ushort MaxFogVolumeStdShotM3 { get; set; }
        public ushort FluidVolume { get; set; }
        // Heating time
        public byte HeatingTimeFromColdMin { get; set; }
        public byte HeatingTimeFromMaxShotMin { get; set; }
        // Shot time
        public byte ShotTimeStdShotSec { get; set; }
        // Fan time
        public byte FanTime { get; set; }
        // Temperature settings
        public UInt16 TempSetpoint { get; set; }
        public UInt16 TempStartReg { get; set; }
        public UInt16 TempStopReg { get; set; }
        public UInt16 TempMaxFog { get; set; }
        public UInt16 TempMaxAlarm { get; set; }
        // DIP switch settings
        public byte Dip0FogAmount { get; set; }
        public byte Dip1FogAmount { get; set; }
        public byte Dip2FogAmount { get; set; }
        public byte Dip3FogAmount { get; set; }
        public byte Dip4FogAmount { get; set; }
        public byte Dip5FogAmount { get; set; }
        public byte Dip6FogAmount { get; set; }
        public byte Dip7FogAmount { get; set; }
        public byte DipTurbo { get; set; }
        public byte DipMisc { get; set; }
        public byte PulseTime_DIP_6 { get; set; }
        public byte PulseTime_DIP_7 { get; set; }
        public byte HeatDisableLowStandbyPowerW { get; set; }
        public byte HeatDisableLowStandbyHeatupTimeMin { get; set; }
        public byte HeatDisableLowestStandbyPowerW { get; set; }
        public byte HeatDisableLowestStandbyHeatupTimeMin { get; set; }
        public UInt16[] VersionPid { get; set; }
        // Max volume shot per type
        public UInt16 MaxVolumeShotType_Standard { get; set; }
        public UInt16 MaxVolumeShotType_Turbo { get; set; }
        public UInt16 MaxVolumeShotType_Panic { get; set; }
        public UInt16 MaxVolumeShotType_Warning { get; set; }
        public UInt16 MaxVolumeShotType_Future_1 { get; set; }
        public UInt16 MaxVolumeShotType_Future_2 { get; set; }
        public UInt16 MaxVolumeShotType_Future_3 { get; set; }
        public UInt16 MaxVolumeShotType_Future_4 { get; set; }
        // Report string
        public string strSystemReportText { get; set; }
        // Event logs
        public EventLogData[] EventLogs { get; set; }
        public int iNewSystemReportAvailable { get; set; }

    }
}

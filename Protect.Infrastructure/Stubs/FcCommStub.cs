/*
 * Imitates the low-level controller link without a port. Connection, port and exit calls do
 * nothing, and every set, write, test, restart and log-complete command returns OK. Status reads
 * return a fixed healthy snapshot, while config and machine data come back as default-constructed
 * objects. The event log is empty and reports zero entries, and bootloader progress stays at 50.
 * The connection state and event log header are never assigned, and the connection event is never
 * raised.
 */
using Protect.DeviceCommunication;
using Protect.DeviceCommunication.Architecture.Models;
using Protect.DeviceCommunication.Architecture.Models.Enums;

namespace Protect.Infrastructure.Stubs;

public class FcCommStub : IClass_FCComm
{
    /// <inheritdoc/>
    public UsbConnectionState ConnectionState { get; }

    /// <inheritdoc/>
    public event EventHandler<bool>? ConnectionStateChanged;

    /// <inheritdoc/>
    public void USBConn_task(CancellationToken cancelToken)
    {
    }

    /// <inheritdoc/>
    public void TryOpenComPort(string portName)
    {
    }

    /// <inheritdoc/>
    public void Exit()
    {
    }

    /// <inheritdoc/>
    public DataStatus GetFCStatus()
    {
        // Each call builds a new snapshot with fixed values: mains present, heater at 30 and pump
        // at 0. The zero-cross counts run from 59 to 61 around a last count of 60, with no invalid
        // windows, so the diagnostics read as stable. None of these values is simulated or changes
        // over time.
        return new DataStatus()
        {
            Mains = true,
            HeaterPower = 30,
            PumpPower = 0,
            ZeroCrossDiagnosticsAvailable = true,
            ZeroCrossLastCount = 60,
            ZeroCrossMinCount = 59,
            ZeroCrossMaxCount = 61,
            ZeroCrossInvalidWindows = 0,
            ZeroCrossTotalCount = 123456,
            ZeroCrossStable = true,
        };
    }

    /// <inheritdoc/>
    public DataConfig GetFCConfig()
    {
        // A new default DataConfig is returned on each call, with no fields set.
        return new DataConfig();
    }

    /// <inheritdoc/>
    public MachineData GetMachineData()
    {
        // A new default MachineData is returned on each call, with no fields set.
        return new MachineData();
    }

    /// <inheritdoc/>
    public FcCommRetVal SetShotConfig(ushort u16FCNetworkID, byte u8ShotIndex, byte u8ShotType, byte u8ShotTriggerInputs, byte u8ShotDisableInput, byte u8ShotTriggerRemote, ushort u16ShotCfgVolume_m3, byte u8ShotCfgPulseDuration_min, ushort u16ShotCfgVisibility_cm, byte u8ShotCfgTurbo, byte u8ShotDelay_sec)
    {
        // Any shot index and parameters are accepted without range checks.
        return FcCommRetVal.OK;
    }

    /// <inheritdoc/>
    public FcCommRetVal SetMachineData_ID(ushort u16FCNetworkID, string strID_1, string strID_2, string strID_3, string strID_4)
    {
        return FcCommRetVal.OK;
    }

    /// <inheritdoc/>
    public FcCommRetVal SetProductionPcbSerialNumber(ushort u16FCNetworkID, string pcbSerialNumber)
    {
        return FcCommRetVal.OK;
    }

    /// <inheritdoc/>
    public FcCommRetVal SetProductionMachineSerialNumber(ushort u16FCNetworkID, string machineSerialNumber)
    {
        return FcCommRetVal.OK;
    }

    /// <inheritdoc/>
    public FcCommRetVal SetLED_mode(ushort u16FCNetworkID, IndicatorModes eMode)
    {
        return FcCommRetVal.OK;
    }

    /// <inheritdoc/>
    public FcCommRetVal SetBuzzer_mode(ushort u16FCNetworkID, IndicatorModes eMode)
    {
        return FcCommRetVal.OK;
    }

    /// <inheritdoc/>
    public FcCommRetVal SetExternalTamper_mode(ushort u16FCNetworkID, bool bUseExternalTamper)
    {
        return FcCommRetVal.OK;
    }

    /// <inheritdoc/>
    public FcCommRetVal SetIRTamper_mode(ushort u16FCNetworkID, bool bUseIRTamper)
    {
        return FcCommRetVal.OK;
    }

    /// <inheritdoc/>
    public FcCommRetVal SetFireBlockInput_mode(ushort u16FCNetworkID, bool bUseFireBlock)
    {
        return FcCommRetVal.OK;
    }

    /// <inheritdoc/>
    public FcCommRetVal SetHeatDisable(ushort u16FCNetworkID, HeatDisableLevels eHeatDisableLevel)
    {
        return FcCommRetVal.OK;
    }

    /// <inheritdoc/>
    public FcCommRetVal SetIPConfig(ushort u16FCNetworkID, byte u8NetworkMode, string strIP_address, string strSubnetMask, string strGateway, string strDNS1, string strDNS2)
    {
        return FcCommRetVal.OK;
    }

    /// <summary>
    /// This overload adds a restart flag and is answered with OK like the other overload.
    /// </summary>
    public FcCommRetVal SetIPConfig(ushort u16FCNetworkID, byte u8NetworkMode, string strIP_address, string strSubnetMask, string strGateway, string strDNS1, string strDNS2, bool shouldRestart)
    {
        return FcCommRetVal.OK;
    }

    /// <inheritdoc/>
    public FcCommRetVal RestartDevice()
    {
        return FcCommRetVal.OK;
    }

    /// <inheritdoc/>
    public FcCommRetVal SetInputLevel(ushort u16FCNetworkID, byte u8InputLevel)
    {
        return FcCommRetVal.OK;
    }

    /// <inheritdoc/>
    public FcCommRetVal SetZeroCrossSimulation(ushort u16FCNetworkID, byte profile, byte durationSeconds)
    {
        return FcCommRetVal.OK;
    }

    /// <inheritdoc/>
    public FcCommRetVal SetClock(ushort u16FCNetworkID, byte u8Second, byte u8Minute, byte u8Hour, byte u8Weekday, byte u8Day, byte u8Month, byte u8Year)
    {
        // The year here is a byte, unlike the ushort year in the communication service's SetClock;
        // the stub ignores it either way.
        return FcCommRetVal.OK;
    }

    /// <inheritdoc/>
    public FcCommRetVal StartTestShot(ushort u16FCNetworkID, byte u8Start)
    {
        return FcCommRetVal.OK;
    }

    /// <inheritdoc/>
    public FcCommRetVal RelayTest(ushort u16FCNetworkID, byte u8Relay)
    {
        return FcCommRetVal.OK;

    }

    /// <inheritdoc/>
    public FcCommRetVal SetServiceMode(ushort u16FCNetworkID, bool bServiceMode)
    {
        return FcCommRetVal.OK;
    }

    /// <inheritdoc/>
    public FcCommRetVal ReadLogComplete(ushort u16FCNetworkID)
    {
        return FcCommRetVal.OK;
    }

    /// <inheritdoc/>
    public EventLogData[] ReadEventLog(ushort u16FCNetworkID)
    {
        // An empty array is returned rather than null, so callers can iterate over it without a
        // check.
        return Array.Empty<EventLogData>();
    }

    /// <inheritdoc/>
    public bool LogReading()
    {
        // It is always true, even though ReadEventLog returns no entries.
        return true;
    }

    /// <inheritdoc/>
    public string EventLogHeader { get; }

    /// <inheritdoc/>
    public void BootloaderStart(string firmwarePath)
    {
    }
    /// <inheritdoc/>
    public int BootloaderGetProgress()
    {
        // This stays at 50 whether or not BootloaderStart was called.
        return 50;
    }
    /// <inheritdoc/>
    public ushort NumberOfEventLogs()
    {
        // Zero matches the empty array that ReadEventLog returns.
        return 0;
    }

    /// <inheritdoc/>
    public FcCommRetVal WriteServiceDate(ushort u16FCNetworkID, byte u8ServiceDateType, ushort u16Year, byte u8Month, byte u8Day)
    {
        return FcCommRetVal.OK;
    }
}

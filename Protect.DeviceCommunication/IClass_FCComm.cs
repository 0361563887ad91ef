/*
 * Declares the serial link to the device: a connection task and port opening that drive
 * ConnectionState, getters for the status, configuration and machine data read from it, and
 * commands that take the device's network ID and return an FcCommRetVal. Event log reading and
 * firmware loading through the bootloader also go through it.
 */
using System;
using System.Threading;
using Protect.DeviceCommunication.Architecture.Models;
using Protect.DeviceCommunication.Architecture.Models.Enums;

namespace Protect.DeviceCommunication
{
  /// <summary>
  /// Serial communication with the device: the connect state machine, the device data read
  /// from it, and the commands that write to it.
  /// </summary>
  public interface IClass_FCComm
  {
    UsbConnectionState ConnectionState { get; }
    event EventHandler<bool>? ConnectionStateChanged;
    void USBConn_task(CancellationToken cancelToken);
    void TryOpenComPort(string portName);
    void Exit();
    DataStatus GetFCStatus();
    DataConfig GetFCConfig();
    MachineData GetMachineData();
    /// <summary>
    /// Shot settings go in as separate fields, in the units their names carry: volume in m3, pulse
    /// duration in minutes, visibility in cm and delay in seconds.
    /// </summary>
    FcCommRetVal SetShotConfig(ushort u16FCNetworkID, byte u8ShotIndex, byte u8ShotType, byte u8ShotTriggerInputs, byte u8ShotDisableInput, byte u8ShotTriggerRemote, ushort u16ShotCfgVolume_m3, byte u8ShotCfgPulseDuration_min, ushort u16ShotCfgVisibility_cm, byte u8ShotCfgTurbo, byte u8ShotDelay_sec);
    FcCommRetVal SetMachineData_ID(ushort u16FCNetworkID, string strID_1, string strID_2, string strID_3, string strID_4);
    FcCommRetVal SetProductionPcbSerialNumber(ushort u16FCNetworkID, string pcbSerialNumber);
    FcCommRetVal SetProductionMachineSerialNumber(ushort u16FCNetworkID, string machineSerialNumber);
    FcCommRetVal SetLED_mode(ushort u16FCNetworkID, IndicatorModes eMode);
    FcCommRetVal SetBuzzer_mode(ushort u16FCNetworkID, IndicatorModes eMode);
    FcCommRetVal SetExternalTamper_mode(ushort u16FCNetworkID, bool bUseExternalTamper);
    FcCommRetVal SetIRTamper_mode(ushort u16FCNetworkID, bool bUseIRTamper);
    FcCommRetVal SetFireBlockInput_mode(ushort u16FCNetworkID, bool bUseFireBlock);
    FcCommRetVal SetHeatDisable(ushort u16FCNetworkID, HeatDisableLevels eHeatDisableLevel);
    FcCommRetVal SetIPConfig(ushort u16FCNetworkID, byte u8NetworkMode, string strIP_address, string strSubnetMask, string strGateway, string strDNS1, string strDNS2);
    /// <summary>
    /// Adds a shouldRestart flag to the overload above.
    /// </summary>
    FcCommRetVal SetIPConfig(ushort u16FCNetworkID, byte u8NetworkMode, string strIP_address, string strSubnetMask, string strGateway, string strDNS1, string strDNS2, bool shouldRestart);
    /// <summary>
    /// The only FcCommRetVal command here that takes no network ID.
    /// </summary>
    FcCommRetVal RestartDevice();
    FcCommRetVal SetInputLevel(ushort u16FCNetworkID, byte u8InputLevel);
    FcCommRetVal SetZeroCrossSimulation(ushort u16FCNetworkID, byte profile, byte durationSeconds);
    /// <summary>
    /// Date and time go in as separate bytes, and the year is one byte, so it cannot hold a
    /// four-digit year.
    /// </summary>
    FcCommRetVal SetClock(ushort u16FCNetworkID, byte u8Second, byte u8Minute, byte u8Hour, byte u8Weekday, byte u8Day, byte u8Month, byte u8Year);
    FcCommRetVal StartTestShot(ushort u16FCNetworkID, byte u8Start);
    FcCommRetVal RelayTest(ushort u16FCNetworkID, byte u8Relay);
    FcCommRetVal SetServiceMode(ushort u16FCNetworkID, bool bServiceMode);
    FcCommRetVal ReadLogComplete(ushort u16FCNetworkID);
    EventLogData[] ReadEventLog(ushort u16FCNetworkID);
    bool LogReading();
    string EventLogHeader { get; }
    /// <summary>
    /// Takes a firmware file path; progress is read separately through BootloaderGetProgress as an
    /// int.
    /// </summary>
    void BootloaderStart(string firmwarePath);
    int BootloaderGetProgress();
    ushort NumberOfEventLogs();
    /// <summary>
    /// Unlike in SetClock, the year here is a ushort, so a full year fits.
    /// </summary>
    FcCommRetVal WriteServiceDate(ushort u16FCNetworkID, byte u8ServiceDateType, ushort u16Year, byte u8Month, byte u8Day);
  }
}

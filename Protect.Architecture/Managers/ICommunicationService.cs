/*
 * Declares what a device link must offer: opening USB communication, reading a Device, pushing
 * single settings, log reading, test shots, clock and service data, firmware update and a
 * whole-configuration upload. Connection state is exposed both as IsConnected and as the
 * ConnectionStateChanged event, and every setter returns a bool.
 */
using Protect.Architecture.Managers;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;

namespace Protect.Architecture.Managers;

public interface ICommunicationService
{
    /// <summary>
    /// Handlers receive only a bool, so any other connection detail has to be read from the
    /// properties below.
    /// </summary>
    public event EventHandler<bool> ConnectionStateChanged;
    CancellationTokenSource CancellationTokenSource { get; }
    string EventLogHeader { get; }
    Task OpenUsbCommunication();
    bool IsConnected { get; }
    bool LogIsBeingRead { get; }
    Device ReadDevice();

    bool SetBuzzer(bool buzzer);
    bool SetTamper(bool tamper);
    bool SetIRTamper(bool tamper);
    bool SetFireBlock(bool fireBlock);
    bool SetEnergyLevel(EnergySavingMode energySavingMode);
    bool SetIP_Config(byte networkMode, string ipAddress, string subnetMask, string gateway, string dns1, string dns2);
    /// <summary>
    /// This overload adds shouldRestart; the shorter overload leaves that choice to the
    /// implementation.
    /// </summary>
    bool SetIP_Config(byte networkMode, string ipAddress, string subnetMask, string gateway, string dns1, string dns2, bool shouldRestart);
    bool RestartDevice();
    bool SetInputLevel(byte inputLevel);
    bool RelayTest(byte Relay);
    bool SetServiceMode(bool serviceMode);
    bool SetZeroCrossSimulation(byte profile, byte durationSeconds);
    bool SetOptionalShotConfig(Models.Enums.ShotType shotType, int? triggerInput, int? volumeToCover, int shotIndex);
    bool SetMandatoryShotConfig(int shotType, List<int> triggerInputs, int pulseDuration, int visibility, int volumeToCover, byte shotDelay);
    bool SetIdentity(string machineLocation, string customerName, string street, string city);
    bool SetServiceDate(byte serviceDateType, ushort year, byte month, byte day);
    bool StartLogRead();
    bool StartTestShot();
    bool StopTestShot();
    bool SetClock(byte second, byte minute, byte hour, byte weekday, byte day, byte month, ushort year);
    /// <summary>
    /// This call returns nothing, so GetUpdateProgress, typed as an int, is the only progress
    /// channel the interface exposes.
    /// </summary>
    void UpdateFirmware(string firmwarePath);
    int GetUpdateProgress();
    /// <summary>
    /// shouldRestart defaults to true, so callers that omit it pass true.
    /// </summary>
    bool UpdateDeviceConfiguration(DeviceConfiguration config, bool shouldRestart = true);
}

/*
 * Implements the device communication service without any hardware. It reports a permanent
 * connection and returns a device built by the mock data factory. Every setting, test and restart
 * call answers true without sending anything. Firmware update reports 100 percent progress at
 * once, and log reading always reports as in progress. The connection event is declared but never
 * raised, so listeners see no state changes.
 */
using System.Threading;
using System.Threading.Tasks;
using Protect.Architecture.Managers;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.Infrastructure.Factories;

namespace Protect.Infrastructure.Stubs;

public class CommunicationServiceStub :
    ICommunicationService
{
    /// <inheritdoc/>
    public bool IsConnected => true;

    /// <inheritdoc/>
    public CancellationTokenSource CancellationTokenSource { get; } = new();

    /// <inheritdoc/>
    public string EventLogHeader => "Stub";

    /// <inheritdoc/>
    public event EventHandler<bool>? ConnectionStateChanged;

    /// <inheritdoc/>
    public Task OpenUsbCommunication()
    {
        // The task completes at once, and no USB port is opened.
        return Task.CompletedTask;
    }

    /// <inheritdoc/>
    public Device ReadDevice()
    {
        // The device's contents come entirely from the mock data factory.
        return MockDataFactory.CreateMockDevice();
    }

    /// <inheritdoc/>
    public bool SetBuzzer(bool buzzer)
    {
        return true;
    }

    /// <inheritdoc/>
    public bool SetTamper(bool tamper)
    {
        return true;
    }

    /// <inheritdoc/>
    public bool SetIRTamper(bool tamper)
    {
        return true;
    }

    /// <inheritdoc/>
    public bool SetFireBlock(bool fireBlock)
    {
        return true;
    }

    /// <inheritdoc/>
    public bool SetEnergyLevel(EnergySavingMode energySavingMode)
    {
        return true;
    }

    /// <inheritdoc/>
    public bool SetIP_Config(byte networkMode, string ipAddress, string subnetMask, string gateway, string dns1, string dns2)
    {
        return true;
    }

    /// <summary>
    /// This overload adds a restart flag; like the other overload, it ignores every argument and
    /// returns true.
    /// </summary>
    public bool SetIP_Config(byte networkMode, string ipAddress, string subnetMask, string gateway, string dns1, string dns2, bool shouldRestart)
    {
        return true;
    }

    /// <inheritdoc/>
    public bool RestartDevice()
    {
        return true;
    }

    /// <inheritdoc/>
    public bool SetInputLevel(byte inputLevel)
    {
        return true;
    }

    /// <inheritdoc/>
    public bool RelayTest(byte Relay)
    {
        return true;
    }

    /// <inheritdoc/>
    public bool SetServiceMode(bool serviceMode)
    {
        return true;
    }

    /// <inheritdoc/>
    public bool SetZeroCrossSimulation(byte profile, byte durationSeconds)
    {
        return true;
    }

    /// <inheritdoc/>
    public bool SetOptionalShotConfig(ShotType shotType, int? triggerInput, int? volumeToCover, int shotIndex)
    {
        return true;
    }

    /// <inheritdoc/>
    public bool SetMandatoryShotConfig(int shotType, List<int> triggerInputs, int pulseDuration, int visibility, int volumeToCover, byte shotDelay)
    {
        return true;
    }

    /// <inheritdoc/>
    public bool SetIdentity(string machineLocation, string customerName, string street, string city)
    {
        return true;
    }

    /// <inheritdoc/>
    public bool SetServiceDate(byte serviceDateType, ushort year, byte month, byte day)
    {
        return true;
    }

    /// <inheritdoc/>
    public bool StartLogRead()
    {
        return true;
    }

    /// <inheritdoc/>
    public bool StartTestShot()
    {
        return true;
    }

    /// <inheritdoc/>
    public bool StopTestShot()
    {
        return true;
    }

    /// <inheritdoc/>
    public bool SetClock(byte second, byte minute, byte hour, byte weekday, byte day, byte month, ushort year)
    {
        return true;
    }

    /// <inheritdoc/>
    public void UpdateFirmware(string firmwarePath)
    {
    }
    /// <inheritdoc/>
    public int GetUpdateProgress()
    {
        // It reports 100, so a caller polling for progress sees an update as already finished.
        return 100;
    }

    /// <inheritdoc/>
    public bool LogIsBeingRead => true;

    /// <inheritdoc/>
    public bool UpdateDeviceConfiguration(DeviceConfiguration config, bool shouldRestart = true)
    {
        // Any configuration and restart flag are accepted and true is returned, without anything
        // being applied.
        return true;
    }
}

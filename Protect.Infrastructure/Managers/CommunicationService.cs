/*
 * Wraps the device communication library so the rest of the program works with booleans and domain
 * models. Each setter converts its arguments into the byte, bit mask or enum form the library
 * expects and sends it to the fixed network id. A reply other than OK is logged by HandleResponse,
 * and only RESULT_OK yields true. UpdateDeviceConfiguration calls many of these setters in a fixed
 * order to push a whole configuration, and ReadDevice combines three reads through the mapper.
 * Connection changes from the library are raised again from this object, and the USB loop runs as
 * a background task tied to the exposed cancellation source.
 */
using System.Collections;
using Microsoft.Extensions.Logging;
using Protect.Architecture.Managers;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.DeviceCommunication;
using Protect.DeviceCommunication.Architecture.Models;
using Protect.DeviceCommunication.Architecture.Models.Enums;
using Protect.Infrastructure.Mappers;

namespace Protect.Infrastructure.Managers;

public class CommunicationService : ICommunicationService
{
    private readonly ILogger<ICommunicationService> logger;
    private readonly IClass_FCComm fccComm;
    private readonly IDeviceMapper deviceMapper;
    /// <summary>
    /// Passed as the network address to most library calls below; no public method lets a caller
    /// choose another address.
    /// </summary>
    private const int NetworkId = 1;

    /// <summary>
    /// Its token goes both to Task.Factory.StartNew and into the USB loop in OpenUsbCommunication,
    /// so cancelling it can stop the task before it starts and is also seen by the running loop.
    /// </summary>
    public CancellationTokenSource CancellationTokenSource { get; } = new ();

    public CommunicationService(IClass_FCComm fccComm, IDeviceMapper deviceMapper, ILogger<CommunicationService> logger)
    {
        this.logger = logger;
        this.fccComm = fccComm;
        this.deviceMapper = deviceMapper;
        // Listeners subscribe to this service's ConnectionStateChanged rather than to the library,
        // because OnConnectionStateChanged raises the library event again.
        fccComm.ConnectionStateChanged += OnConnectionStateChanged;
    }

    public event EventHandler<bool> ConnectionStateChanged;

    public string EventLogHeader => fccComm.EventLogHeader;

    public bool IsConnected => fccComm.ConnectionState == UsbConnectionState.CONNECTED;

    public bool LogIsBeingRead => fccComm.LogReading();

    private void OnConnectionStateChanged(object sender, bool connected)
    {
        // Replaces the library sender with this service and passes the connected flag through
        // unchanged.
        ConnectionStateChanged?.Invoke(this, connected);
    }

    /// <summary>
    /// Pushes a whole configuration by calling each setter in turn. The non-short-circuit &amp;=
    /// keeps every later setter running after one fails, so the method returns true only if all
    /// folded calls returned true. A null setting falls back to a default such as false or
    /// Polarity.Low instead of being skipped, so that default is written to the device.
    /// </summary>
    public bool UpdateDeviceConfiguration(DeviceConfiguration config, bool shouldRestart = true)
    {
        var result = true;

        result &= SetBuzzer(config.Buzzer ?? false);
        result &= SetTamper(config.ExternalTamper ?? false);
        result &= SetIRTamper(config.InternalTamperConfig ?? false);
        result &= SetFireBlock(config.BlockShotOnFireAlarm ?? false);
        result &= SetPolarities(
            config.TriggerInputPolarityPrimary ?? Polarity.Low,
            config.TriggerInputPolaritySecondary ?? Polarity.Low,
            config.TriggerInputPolarityFire ?? Polarity.Low,
            config.TriggerInputPolarityTamper ?? Polarity.Low,
            config.TriggerInputPolarityAux ?? Polarity.Low);

        // Energy level is set to Lowest before the shot settings, then set again afterwards only
        // when the configuration carries its own mode; this first call's result is not folded into
        // the returned result.
        SetEnergyLevel(EnergySavingMode.Lowest);

        // Missing PulseDuration, Visibility and VolumeToCover values become 1, 80 and 50, and a
        // null ShotDelay becomes 0 before it is cast to byte.
        if (config.MandatoryShotConfiguration != null)
        {
            result &= SetMandatoryShotConfig(
                (int)config.MandatoryShotConfiguration.ShotType,
                config.MandatoryShotConfiguration.TriggerInputs.ToList(),
                config.MandatoryShotConfiguration.PulseDuration ?? 1,
                config.MandatoryShotConfiguration.Visibility ?? 80,
                config.MandatoryShotConfiguration.VolumeToCover ?? 50,
                (byte)(config.ShotDelay ?? 0)
                );
        }

        if (config.OptionalShotConfigurations != null)
        {
            // Entries go to shot slots 1 upward, with slot 0 kept for the mandatory shot.
            for (var i = 0; i < config.OptionalShotConfigurations.Count; i++)
            {
                var optionalShotConfiguration = config.OptionalShotConfigurations[i];
                // Example: three entries are written to slots 1, 2 and 3; an entry of type
                // Inactive is still sent, as SHOTTYPE_NOT_USED.
                result &= SetOptionalShotConfig(
                    optionalShotConfiguration.ShotType,
                    optionalShotConfiguration.TriggerInput,
                    optionalShotConfiguration.VolumeToCover,
                    i + 1);
            }
        }

        // When the mode is null, the device keeps the Lowest level set before the shot settings.
        if (config.EnergySavingMode.HasValue)
        {
            result &= SetEnergyLevel(config.EnergySavingMode.Value);
        }

        if (config.IPNetworkMode.HasValue)
        {
            // IP settings are sent only as a complete set. One blank field clears IPNetworkMode on
            // the caller's own config object, which skips the send below. Example: a mode with an
            // empty DNS2 sends nothing, and the config comes back with IPNetworkMode null.
            if (string.IsNullOrWhiteSpace(config.IP_Address) ||
                string.IsNullOrWhiteSpace(config.IP_SubnetMask) ||
                string.IsNullOrWhiteSpace(config.IP_Gateway) ||
                string.IsNullOrWhiteSpace(config.IP_DNS1) ||
                string.IsNullOrWhiteSpace(config.IP_DNS2))
            {
                config.IPNetworkMode = null;
            }

            if (config.IPNetworkMode.HasValue)
            {
                // This uses the overload that forwards shouldRestart to the library.
                result &= SetIP_Config((byte)config.IPNetworkMode.Value, config.IP_Address ?? "", config.IP_SubnetMask  ?? "", config.IP_Gateway ?? "", config.IP_DNS1 ?? "", config.IP_DNS2 ?? "", shouldRestart);
            }
        }

        return result;
    }

    /// <summary>
    /// Starts the library's USB connection loop on the default task scheduler and returns that task
    /// without waiting for it. Exceptions from the loop are logged and swallowed, so the task ends
    /// normally rather than faulted. If the token is already cancelled, StartNew returns a
    /// cancelled task without running the loop.
    /// </summary>
    public Task OpenUsbCommunication()
    {
        logger.LogInformation("Starting USB connection.");

        var token = this.CancellationTokenSource.Token;
        return Task.Factory.StartNew(() =>
        {
            try
            {
                fccComm.USBConn_task(token);
            }
            catch (Exception exception)
            {
                logger.LogError(exception, "Error occurred while running the USB Connection task to the device.");
            }
        }, token);
    }
    /// <summary>
    /// Reads configuration, machine data and status in three separate library calls, so they are
    /// not one atomic snapshot, and the mapper merges them into one Device.
    /// </summary>
    public Device ReadDevice()
    {
        var config = fccComm.GetFCConfig();
        var machineData = fccComm.GetMachineData();
        var status = fccComm.GetFCStatus();

        return deviceMapper.Map(config, machineData, status);
    }

    /// <summary>
    /// Like the other single-call setters in this class, a reply other than OK is logged and the
    /// method returns false.
    /// </summary>
    public bool SetBuzzer(bool buzzer)
    {
        var result = fccComm.SetBuzzer_mode(NetworkId, buzzer ? IndicatorModes.ON : IndicatorModes.OFF);
        HandleResponse(result);
        return result == FcCommRetVal.RESULT_OK;
    }

    public bool SetTamper(bool tamper)
    {
        var result = fccComm.SetExternalTamper_mode(NetworkId, tamper);
        HandleResponse(result);
        return result == FcCommRetVal.RESULT_OK;
    }

    public bool SetIRTamper(bool tamper)
    {
        var result = fccComm.SetIRTamper_mode(NetworkId, tamper);
        HandleResponse(result);
        return result == FcCommRetVal.RESULT_OK;
    }

    public bool SetFireBlock(bool fireBlock)
    {
        var result = fccComm.SetFireBlockInput_mode(NetworkId, fireBlock);
        HandleResponse(result);
        return result == FcCommRetVal.RESULT_OK;
    }

    public bool SetPolarities(Polarity primary, Polarity secondary, Polarity fire, Polarity tamper, Polarity aux)
    {
        // Bit order is primary, secondary, fire, tamper, aux from the least significant bit;
        // High sets the bit. Example: only fire and aux High gives 0b0001_0100, which is
        // 20.
        var bits = new BitArray(8);
        // Bits 5 to 7 are always 0, so the resulting input level is between 0 and 31.
        bits.SetAll(false);

        var index = 0;
        bits.Set(index++, primary == Polarity.High);
        bits.Set(index++, secondary == Polarity.High);
        bits.Set(index++, fire == Polarity.High);
        bits.Set(index++, tamper == Polarity.High);
        bits.Set(index, aux == Polarity.High);

        var bytes = new byte[1];
        bits.CopyTo(bytes, 0);
        var inputLevel = bytes[0];

        return SetInputLevel(inputLevel);
    }

    /// <summary>
    /// None maps to Disable, and Low and Lowest map to the two auto-disable levels. Any other enum
    /// value has no arm, so the switch expression throws SwitchExpressionException before anything
    /// is sent.
    /// </summary>
    public bool SetEnergyLevel(EnergySavingMode energySavingMode)
    {
        var heatDisableLevel = energySavingMode switch
        {
            EnergySavingMode.None => HeatDisableLevels.Disable,
            EnergySavingMode.Low => HeatDisableLevels.AutodisableOffFrost,
            EnergySavingMode.Lowest => HeatDisableLevels.AutodisableOffFrostWarm
        };

        var result = fccComm.SetHeatDisable(NetworkId, heatDisableLevel);
        HandleResponse(result);
        return result == FcCommRetVal.RESULT_OK;
    }

    /// <summary>
    /// This overload passes no restart flag to the library; UpdateDeviceConfiguration uses the
    /// overload below instead.
    /// </summary>
    public bool SetIP_Config(byte networkMode, string ipAddress, string subnetMask, string gateway, string dns1,  string dns2)
    {
        var result = fccComm.SetIPConfig(NetworkId, networkMode, ipAddress, subnetMask, gateway, dns1, dns2);
        HandleResponse(result);
        return result == FcCommRetVal.RESULT_OK;
    }

    public bool SetIP_Config(byte networkMode, string ipAddress, string subnetMask, string gateway, string dns1,  string dns2, bool shouldRestart)
    {
        var result = fccComm.SetIPConfig(NetworkId, networkMode, ipAddress, subnetMask, gateway, dns1, dns2, shouldRestart);
        HandleResponse(result);
        return result == FcCommRetVal.RESULT_OK;
    }

    public bool RestartDevice()
    {
        // Unlike the setters, this call passes no network id.
        var result = fccComm.RestartDevice();
        HandleResponse(result);
        return result == FcCommRetVal.RESULT_OK;
    }

    public bool SetInputLevel(byte inputLevel)
    {
        var response = fccComm.SetInputLevel(NetworkId, inputLevel);
        HandleResponse(response);
        return response == FcCommRetVal.RESULT_OK;
    }

    public bool RelayTest(byte Relay)
    {
        var response = fccComm.RelayTest(NetworkId, Relay);
        HandleResponse(response);
        return response == FcCommRetVal.RESULT_OK;
    }

    public bool SetServiceMode(bool serviceMode)
    {
        var response = fccComm.SetServiceMode(NetworkId, serviceMode);
        HandleResponse(response);
        return response == FcCommRetVal.RESULT_OK;
    }

    public bool SetZeroCrossSimulation(byte profile, byte durationSeconds)
    {
        var response = fccComm.SetZeroCrossSimulation(NetworkId, profile, durationSeconds);
        HandleResponse(response);
        return response == FcCommRetVal.RESULT_OK;
    }

    /// <summary>
    /// Writes one optional shot into slot shotIndex, cast to byte. Only the type, one trigger input
    /// and the volume come from the caller; delay, pulse, turbo, disable input, remote trigger and
    /// the 50 cm visibility are fixed. An unknown ShotType throws ArgumentOutOfRangeException
    /// before the device is contacted.
    /// </summary>
    public bool SetOptionalShotConfig(ShotType shotType, int? triggerInput, int? volumeToCover, int shotIndex)
    {
        // Convert IHM "ShotType" to Library "ShotTypes"
        var shotTypes = shotType switch
        {
            ShotType.Inactive => ShotTypes.SHOTTYPE_NOT_USED,
            ShotType.Standard => ShotTypes.SHOTTYPE_STANDARD,
            ShotType.Turbo => ShotTypes.SHOTTYPE_TURBO,
            ShotType.Panic => ShotTypes.SHOTTYPE_PANIC,
            ShotType.Warning => ShotTypes.SHOTTYPE_WARNING,
            _ => throw new ArgumentOutOfRangeException(nameof(shotType), shotType, null)
        };

        // Without a trigger input, the mask stays 0. With one, only its bit is set: input 2 gives
        // 0b0000_0100, which is 4. An input outside 0 to 7 makes BitArray.Set throw
        // ArgumentOutOfRangeException.
        var trigger = 0b_0000_0000;

        if (triggerInput.HasValue)
        {
            var bits = new BitArray(8);
            bits.SetAll(false);
            bits.Set(triggerInput.Value, true);

            var bytes = new byte[1];
            bits.CopyTo(bytes, 0);
            trigger = bytes[0];
        }

        // A null volume is sent as 10.
        volumeToCover ??= 10;
        var shotConfig = new ShotConfig {
            ShotDelay = 0,
            ShotCfgPulseDuration = 0,
            ShotCfgTurbo = 0,
                ShotCfgVisibilityCm = 50,
                ShotCfgVolumeM3     = (ushort)volumeToCover.Value,
                ShotCfgVolumeM3_max = 0,
                ShotDisableInput    = 0,
                ShotTriggerInputs   = (byte)trigger,
                ShotTriggerRemote   = 0,
                ShotType            = (byte)shotTypes,
                };

        // ShotConfig only gathers the values; its fields are passed one by one in the library's
        // parameter order.
        var response = fccComm.SetShotConfig(NetworkId, (byte)shotIndex, shotConfig.ShotType, shotConfig.ShotTriggerInputs, shotConfig.ShotDisableInput, shotConfig.ShotTriggerRemote, shotConfig.ShotCfgVolumeM3, shotConfig.ShotCfgPulseDuration, shotConfig.ShotCfgVisibilityCm, shotConfig.ShotCfgTurbo, shotConfig.ShotDelay);
        HandleResponse(response);
        return response == FcCommRetVal.RESULT_OK;
    }

    /// <summary>
    /// Writes shot slot 0 from a list of trigger inputs, each setting one bit of the mask. A
    /// duplicate sets the same bit again, and an empty list gives mask 0. Example: inputs 0 and 3
    /// give 0b0000_1001, which is 9. An input outside 0 to 7 throws before the device is contacted,
    /// so nothing is written. shotType is sent as a raw byte, without the ShotType conversion used
    /// for optional shots.
    /// </summary>
    public bool SetMandatoryShotConfig(int shotType,  List<int> triggerInputs, int pulseDuration, int visibility, int volumeToCover, byte shotDelay)
    {
        var bits = new BitArray(8);
        bits.SetAll(false);

        foreach (var triggerInput in triggerInputs)
        {
            if (triggerInput is < 0 or > 7)
            {
                throw new ArgumentOutOfRangeException($"Invalid triggerInput value: {triggerInput}");
            }

            bits.Set(triggerInput, true);
        }

        var bytes = new byte[1];
        bits.CopyTo(bytes, 0);
        var trigger = bytes[0];

        // Turbo, disable input and remote trigger are always 0; the int arguments are cast to the
        // byte and ushort widths the library takes.
        var shotConfig = new ShotConfig {
            ShotDelay = shotDelay,
            ShotCfgPulseDuration = (byte)pulseDuration,
            ShotCfgTurbo = 0,
            ShotCfgVisibilityCm = (ushort)visibility,
            ShotCfgVolumeM3 = (ushort)volumeToCover,
            ShotDisableInput = 0,
            ShotTriggerInputs = trigger,
            ShotTriggerRemote = 0,
            ShotType = (byte)shotType
        };

        var response = fccComm.SetShotConfig(NetworkId, 0,
            shotConfig.ShotType,
            shotConfig.ShotTriggerInputs,
            shotConfig.ShotDisableInput,
            shotConfig.ShotTriggerRemote,
            shotConfig.ShotCfgVolumeM3,
            shotConfig.ShotCfgPulseDuration,
            shotConfig.ShotCfgVisibilityCm,
            shotConfig.ShotCfgTurbo,
            shotConfig.ShotDelay);
        HandleResponse(response);
        return response == FcCommRetVal.RESULT_OK;
    }

    public bool SetIdentity(string machineLocation, string customerName, string street, string city)
    {
        // Null texts are sent as empty strings.
        var response = fccComm.SetMachineData_ID(NetworkId, machineLocation ?? string.Empty, customerName ?? string.Empty, street ?? string.Empty, city ?? string.Empty);
        HandleResponse(response);
        return response == FcCommRetVal.RESULT_OK;
    }

    public bool SetServiceDate(byte serviceDateType, ushort year, byte month, byte day)
    {
        var response = fccComm.WriteServiceDate(NetworkId, serviceDateType, year, month, day);
        HandleResponse(response);
        return response == FcCommRetVal.RESULT_OK;
    }

    public bool StartLogRead()
    {
        var response = fccComm.ReadLogComplete(NetworkId);
        HandleResponse(response);
        return response == FcCommRetVal.RESULT_OK;
    }

    /// <summary>
    /// Starting and stopping use the same library call: flag 1 starts the test shot, and
    /// StopTestShot passes 0.
    /// </summary>
    public bool StartTestShot()
    {
        var response = fccComm.StartTestShot(NetworkId, 1);
        HandleResponse(response);
        return response == FcCommRetVal.RESULT_OK;
    }
    public bool StopTestShot()
    {
        var response = fccComm.StartTestShot(NetworkId, 0);
        HandleResponse(response);
        return response == FcCommRetVal.RESULT_OK;
    }

    public bool SetClock(byte second, byte minute, byte hour, byte weekday, byte day, byte month, ushort year)
    {
        // The year is sent as its offset from 2000 in one byte, so year 2000 + n goes out as n.
        var response = fccComm.SetClock(NetworkId, second, minute, hour, weekday, day, month, (byte)(year - 2000));
        HandleResponse(response);
        return response == FcCommRetVal.RESULT_OK;
    }

    /// <summary>
    /// Nothing is returned and no reply passes through HandleResponse; progress is polled
    /// separately through GetUpdateProgress.
    /// </summary>
    public void UpdateFirmware(string firmwarePath)
    {
        fccComm.BootloaderStart(firmwarePath);
    }

    public int GetUpdateProgress()
    {
        return fccComm.BootloaderGetProgress();
    }

    /// <summary>
    /// CallerMemberName fills callerName with the calling method's name. For example, a failed
    /// SetBuzzer logs "Device responded with: &lt;reply&gt; Origin: SetBuzzer", while RESULT_OK
    /// logs nothing.
    /// </summary>
    private void HandleResponse(FcCommRetVal response,
        [System.Runtime.CompilerServices.CallerMemberName]
        string callerName = null)
    {
        if (response != FcCommRetVal.RESULT_OK)
        {
            var message = $"Device responded with: {response}";
            if (callerName != null)
            {
                message += " " + $"Origin: {callerName}";
            }
            logger.LogError(message);
        }
    }
}

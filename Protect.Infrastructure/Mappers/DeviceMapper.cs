/*
 * Builds the application's Device model from three device-side records: a configuration record,
 * machine data and a live status record. Map is the entry point: it fills most properties in one
 * object initializer by calling small helpers, then sets input functionality and trigger
 * timestamps on the finished object. Raw integer codes become enums only when the enum defines
 * them, and otherwise become null or Inactive. Bit masks become lists of indices or individual
 * flags. Malformed dates, timestamps, shot configs and firmware strings are logged and become null
 * rather than aborting the mapping, while MergeDevices separately copies one Device onto another
 * through AutoMapper.
 */
using System.Collections;
using System.Globalization;
using System.Linq;
using AutoMapper;
using Microsoft.Extensions.Logging;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.DeviceCommunication.Architecture.Models;

namespace Protect.Infrastructure.Mappers
{

    /// <summary>
    /// Holds no state besides its two injected dependencies, so one instance can map any number of
    /// devices; the logger records dates, timestamps, shot configs and firmware versions that
    /// cannot be mapped.
    /// </summary>
    public class DeviceMapper : IDeviceMapper
    {
        /// <summary>
        /// Used only by MergeDevices; every other mapping in this class is written out by hand.
        /// </summary>
        private readonly IMapper autoMapper;
        private readonly ILogger<DeviceMapper> logger;

        public DeviceMapper(IMapper autoMapper, ILogger<DeviceMapper> logger)
        {
            this.autoMapper = autoMapper;
            this.logger = logger;
        }

        /// <summary>
        /// Combines the three records into one Device keyed by the machine data's serial number.
        /// Helpers that need the logger (dates, firmware, shot configuration) run inside the
        /// initializer, and each call yields a fresh Device with nothing cached between calls.
        /// </summary>
        public Device Map(DataConfig config, MachineData data, DataStatus status)
        {
            // Cast without an IsDefined check, so a main status code the enum does not define is
            // kept as its raw number, unlike fog, fluid and battery status, which become null.
            DeviceStatus deviceStatus = (DeviceStatus)status.StatusMain;
    
            var device = new Device(data.SerialNumber)
            {
                // Fields
                HeaterTemperature = status.TemperatureHeater,
                BoardTemperature = status.TemperaturePcb,
                MachineName = data.MachineName,
                MachineSerialNumber = data.MachineSerialNumber,
                Status = deviceStatus,
                FogStatus = MapFogStatus(status),
                Mains = status.Mains,
                NominalMainsVoltage = data.MainsPowerVac,
                HeaterPower = status.HeaterPower,
                PumpPower = status.PumpPower,
                ZeroCrossDiagnostics = MapZeroCrossDiagnostics(status),
                HeaterThermalDiagnostics = MapHeaterThermalDiagnostics(status),

                // Subclasses
                DeviceConfiguration = MapDeviceConfiguration(config, status, data),
                Identity = MapIdentity(config),
                DeviceFluid = MapFluid(status, data),
                DeviceClock = MapClock(status),
                DeviceBattery = MapBattery(status),
                FirmwareVersion = MapFirmwareVersion(data),
                DeviceIP = MapIP(status),
                HardwareVersion = data.HardwareVersion,
                ServiceMode = status.ServiceMode,

                // Low Energy Mode
                LowEnergyModeHeatupTime = data.HeatDisableLowStandbyHeatupTimeMin,
                LowEnergyModePower = data.HeatDisableLowStandbyPowerW,

                // Lowest Energy Mode
                LowestEnergyModeHeatupTime = data.HeatDisableLowestStandbyHeatupTimeMin,
                LowestEnergyModePower = data.HeatDisableLowestStandbyPowerW,

                // Logs
                Logs = data.EventLogs.Select(MapEventLog).ToList(),

                // Input Triggers
                DisarmTriggered = status.DigIn1Active,
                PrimaryTriggered = status.DigIn2Active,
                SecondaryTriggered = status.DigIn3Active,
                FireTriggered = status.DigIn4Active,
                TamperTriggered = status.DigIn5Active,
                AuxTriggered = status.DigIn6Active,

                //Shot Triggers
                MandatoryShotTriggered = status.ShotTriggered_Mandatory,
                OptionalShot1Triggered = status.ShotTriggered_Optional_1,
                OptionalShot2Triggered = status.ShotTriggered_Optional_2,
                OptionalShot3Triggered = status.ShotTriggered_Optional_3,

                // DIP 6 & DIP 7 Pre Program mode
                PulseTimeDip6 = data.PulseTime_DIP_6,
                PulseTimeDip7 = data.PulseTime_DIP_7,

                Dip0FogAmount = data.Dip0FogAmount * 10,
                Dip1FogAmount = data.Dip1FogAmount * 10,
                Dip2FogAmount = data.Dip2FogAmount * 10,
                Dip3FogAmount = data.Dip3FogAmount * 10,
                Dip4FogAmount = data.Dip4FogAmount * 10,
                Dip5FogAmount = data.Dip5FogAmount * 10,
                Dip6FogAmount = data.Dip6FogAmount * 10,
                Dip7FogAmount = data.Dip7FogAmount * 10,

                Errors = MapErrorCodes(status.Errors).ToList(),
                Warnings = MapWarningCodes(status.Warnings).ToList(),

                LastService = MapDate(status.LastService_Year, status.LastService_Month, status.LastService_Day),
                LastBatteryChange = MapDate(status.LastBatteryChange_Year, status.LastBatteryChange_Month, status.LastBatteryChange_Day),
                LastFluidChange = MapDate(status.LastFluidChange_Year, status.LastFluidChange_Month, status.LastFluidChange_Day),

                strSystemReportText = data.strSystemReportText,
                iNewSystemReportAvailable = data.iNewSystemReportAvailable,

                // Machine Lifetime
                iMachineLifetime_ON_time_seconds = status.Lifetime_ON_Seconds,
                iMachineLifetime_Heat_time_seconds = status.Lifetime_Heat_Seconds,
                iMachineLifetime_Shots = status.Lifetime_Shots,

                Relay_Fog = status.DigOut1Active,
                Relay_Fluid = status.DigOut2Active,
                Relay_Fault = status.DigOut3Active,
                Relay_Tamper = status.DigOut4Active,
                Relay_AUX = status.DigOut5Active,
            };

            // Runs after the initializer because it assigns the six input functionality properties
            // directly on the constructed device; each stays null when its code is undefined.
            SetInputFunctionality(status, device);

            // Timestamps are assigned only for rows that parse, so a property keeps its default
            // value when its row is malformed or out of range.
            MapTriggerTimestamps(status, device);

            return device;
        }

        /// <summary>
        /// Returns null when the status marks zero-cross diagnostics as unavailable, so consumers
        /// can tell missing data apart from zero counts; otherwise the counters are copied one to
        /// one.
        /// </summary>
        private static ZeroCrossDiagnostics? MapZeroCrossDiagnostics(DataStatus status)
        {
            if (!status.ZeroCrossDiagnosticsAvailable)
            {
                return null;
            }

            return new ZeroCrossDiagnostics
            {
                LastCountPerSecond = status.ZeroCrossLastCount,
                MinCountPerSecond = status.ZeroCrossMinCount,
                MaxCountPerSecond = status.ZeroCrossMaxCount,
                InvalidWindows = status.ZeroCrossInvalidWindows,
                TotalCount = status.ZeroCrossTotalCount,
                Stable = status.ZeroCrossStable,
                SimulationActive = status.ZeroCrossSimulationActive,
                SimulationProfile = status.ZeroCrossSimulationProfile,
                SimulationRemainingSeconds = status.ZeroCrossSimulationRemainingSeconds,
                TriacOffDelayTicks = status.ZeroCrossTriacOffDelayTicks,
            };
        }

        /// <summary>
        /// Returns null unless the status marks these diagnostics as available. The temperature
        /// rise arrives in tenths and is divided by 10d, so a raw 25 becomes 2.5 as a double rather
        /// than being truncated by integer division.
        /// </summary>
        private static HeaterThermalDiagnostics? MapHeaterThermalDiagnostics(DataStatus status)
        {
            if (!status.HeaterThermalDiagnosticsAvailable)
            {
                return null;
            }

            return new HeaterThermalDiagnostics
            {
                LastTemperatureRiseCelsiusPerMinute = status.HeaterLastTemperatureRise_x10 / 10d,
                HeaterPowerPercent = status.HeaterLastTemperatureRisePowerPercent,
                SlowHeatRetryCount = status.HeaterSlowHeatRetryCount,
                SlowHeatRetryMaximum = status.HeaterSlowHeatRetryMaximum,
                LastMeasurementValid = status.HeaterLastTemperatureRiseValid,
                MeasurementSequence = status.HeaterMeasurementSequence,
            };
        }

        /// <summary>
        /// Casting to int lets Enum.IsDefined check an int-backed enum; a code outside the enum
        /// yields null instead of an unnamed enum value.
        /// </summary>
        private static FogStatus? MapFogStatus(DataStatus status)
        {
            if (Enum.IsDefined(typeof(FogStatus), (int)status.StatusFog))
            {
                return (FogStatus)(int)status.StatusFog;
            }

            return null;
        }

        /// <summary>
        /// Treats the 32-bit error word as a bit mask, where each set bit i adds ErrorCode i in
        /// ascending bit order. BitConverter.GetBytes yields four bytes in host byte order and
        /// BitArray reads each byte from its lowest bit, so on a little-endian host errors = 0x5
        /// gives codes 0 and 2. Zero gives an empty list, and a set bit without a named ErrorCode
        /// still appears as a numeric cast.
        /// </summary>
        private static List<ErrorCode> MapErrorCodes(uint errors)
        {
            var errorList = new List<ErrorCode>();
            var bitArray = new BitArray(BitConverter.GetBytes(errors));

            for (var i = 0; i < bitArray.Count; i++)
            {
                if (bitArray[i])
                {
                    var error = (ErrorCode)i;

                    errorList.Add(error);
                }
            }

            return errorList;
        }

        private static List<WarningCode> MapWarningCodes(uint warnings)
        {
            var warningList = new List<WarningCode>();
            // This uses the same bit scheme as MapErrorCodes. For example, warnings = 0x10 yields
            // WarningCode 4 only.
            var bitArray = new BitArray(BitConverter.GetBytes(warnings));

            for (var i = 0; i < bitArray.Count; i++)
            {
                if (bitArray[i])
                {
                    var warning = (WarningCode)i;

                    warningList.Add(warning);
                }
            }

            return warningList;
        }

        /// <summary>
        /// Builds a UTC midnight date from three separate fields. Any zero part is treated as no
        /// date and yields null without logging. A nonzero but impossible combination, such as
        /// month 13 or day 31 in month 4, makes the DateTimeOffset constructor throw, which is
        /// logged and also yields null.
        /// </summary>
        private DateTimeOffset? MapDate(uint year, uint month, uint day)
        {
            if (year == 0 || month == 0 || day == 0)
            {
                return null;
            }

            try
            {
                // The casts from uint happen inside the try, so a part too large for int either
                // wraps or overflows depending on the checked setting; either way the result ends
                // in the catch below.
                return new DateTimeOffset((int)year, (int)month, (int)day, 0, 0, 0, TimeSpan.Zero);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"Failed to map date: {year}-{month}-{day}");
                return null;
            }
        }

        /// <summary>
        /// Copies one event log entry field by field with no conversion. The RTC parts stay
        /// separate numbers and are not combined into a date, so impossible clock values cannot
        /// fail here.
        /// </summary>
        private static DeviceLog MapEventLog(EventLogData eventLog) => new DeviceLog()
        {
            DigitalInputs = eventLog.DigitalInputs,
            DigitalOutputs = eventLog.DigitalOutputs,
            HeaterTemperature = eventLog.HeaterTemperature,
            LogType = eventLog.LogType,
            RtcDay = eventLog.RTC_Day,
            RtcHour = eventLog.RTC_Hour,
            RtcMinute = eventLog.RTC_Minute,
            RtcMonth = eventLog.RTC_Month,
            RtcSecond = eventLog.RTC_Second,
            RtcYear = eventLog.RTC_Year,
            StateFog = eventLog.State_Fog,
            StateMain = eventLog.State_Main,
            Value1 = eventLog.Value_1,
            Value2 = eventLog.Value_2,
            LogText = eventLog.EventLogText
        };

        /// <summary>
        /// Each of the six input codes is validated independently: a code that InputFunctionality
        /// defines is stored, and any other code leaves that input null. The locals are filled
        /// first and assigned together at the end.
        /// </summary>
        private static void SetInputFunctionality(DataStatus status, Device device)
        {
            InputFunctionality? disableInput = null;

            InputFunctionality? primaryInput = null;

            InputFunctionality? secondaryInput = null;

            InputFunctionality? fireInput = null;

            InputFunctionality? tamperInput = null;

            InputFunctionality? auxInput = null;

            if (Enum.IsDefined(typeof(InputFunctionality), (int)status.InputDisableFunctionality))
            {
                disableInput = (InputFunctionality)(int)status.InputDisableFunctionality;
            }

            if (Enum.IsDefined(typeof(InputFunctionality), (int)status.InputPrimaryFunctionality))
            {
                primaryInput = (InputFunctionality)(int)status.InputPrimaryFunctionality;
            }

            if (Enum.IsDefined(typeof(InputFunctionality), (int)status.InputSecondaryFunctionality))
            {
                secondaryInput = (InputFunctionality)(int)status.InputSecondaryFunctionality;
            }

            if (Enum.IsDefined(typeof(InputFunctionality), (int)status.InputFireFunctionality))
            {
                fireInput = (InputFunctionality)(int)status.InputFireFunctionality;
            }

            if (Enum.IsDefined(typeof(InputFunctionality), (int)status.InputTamperFunctionality))
            {
                tamperInput = (InputFunctionality)(int)status.InputTamperFunctionality;
            }

            if (Enum.IsDefined(typeof(InputFunctionality), (int)status.InputAUXFunctionality))
            {
                auxInput = (InputFunctionality)(int)status.InputAUXFunctionality;
            }

            device.InputDisableFunctionality = disableInput;
            device.InputPrimaryFunctionality = primaryInput;
            device.InputSecondaryFunctionality = secondaryInput;
            device.InputFireFunctionality = fireInput;
            device.InputTamperFunctionality = tamperInput;
            device.InputAuxFunctionality = auxInput;
        }

        /// <summary>
        /// Each status array holds one row per input or shot, with seconds, minutes and hours in
        /// columns 0, 1 and 2. A row is formatted as H:m:s and parsed with the invariant culture,
        /// so 5, 30, 14 becomes 14:30:05. Hours above 23, or minutes or seconds above 59, simply
        /// fail the parse and leave the property unset. Because the format holds no date, the
        /// parsed DateTime carries the current date.
        /// </summary>
        private void MapTriggerTimestamps(DataStatus status, Device device)
        {
            // GetUpperBound(0) is the last row index, hence the inclusive comparison; rows past
            // index 5 are read but match no case.
            for (int i = 0; i <= status.TriggerChangeTimestamp.GetUpperBound(0); i++)
            {
                // The try wraps each row separately, so a row with fewer than three columns
                // throws, is logged with its index, and the loop moves on to the next row.
                try
                {
                    byte seconds = status.TriggerChangeTimestamp[i, 0];
                    byte minutes = status.TriggerChangeTimestamp[i, 1];
                    byte hours = status.TriggerChangeTimestamp[i, 2];

                    if (DateTime.TryParseExact($"{hours}:{minutes}:{seconds}", "H:m:s", CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var timestamp))
                    {
                        // The row index selects the property: rows 0 to 5 are disarm, primary,
                        // secondary, fire, tamper and aux, the same order as DigIn1 to DigIn6 in
                        // Map.
                        switch (i)
                        {
                            case 0:
                                device.DisarmTriggeredTimeStamp = timestamp;
                                break;
                            case 1:
                                device.PrimaryTriggeredTimeStamp = timestamp;
                                break;
                            case 2:
                                device.SecondaryTriggeredTimeStamp = timestamp;
                                break;
                            case 3:
                                device.FireTriggeredTimeStamp = timestamp;
                                break;
                            case 4:
                                device.TamperTriggeredTimeStamp = timestamp;
                                break;
                            case 5:
                                device.AuxTriggeredTimeStamp = timestamp;
                                break;
                            default:
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, $"Error occurred while mapping TriggerChangeTimestamp at index: {i}");
                }
            }

            // Parses the same way as the input timestamps. Row 0 is the mandatory shot and rows 1
            // to 3 are the optional shots, matching the shot trigger flags set in Map; any further
            // rows are ignored.
            for (int i = 0; i <= status.ShotTriggeredChangeTimestamp.GetUpperBound(0); i++)
            {
                try
                {
                    byte seconds = status.ShotTriggeredChangeTimestamp[i, 0];
                    byte minutes = status.ShotTriggeredChangeTimestamp[i, 1];
                    byte hours = status.ShotTriggeredChangeTimestamp[i, 2];

                    if (DateTime.TryParseExact($"{hours}:{minutes}:{seconds}", "H:m:s", CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var timestamp))
                    {
                        switch (i)
                        {
                            case 0:
                                device.MandatoryShotTriggeredTimeStamp = timestamp;
                                break;
                            case 1:
                                device.OptionalShot1TriggeredTimeStamp = timestamp;
                                break;
                            case 2:
                                device.OptionalShot2TriggeredTimeStamp = timestamp;
                                break;
                            case 3:
                                device.OptionalShot3TriggeredTimeStamp = timestamp;
                                break;
                            default:
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, $"Error occurred while mapping ShotTriggeredChangeTimestamp at index: {i}");
                }
            }
        }

        /// <summary>
        /// Builds the configuration view, where energy saving and network mode codes that the enum
        /// does not define become null. Some device flags are stored negated and are inverted here:
        /// ControlledByDip false means PcMode true, and BuzzerOff false means Buzzer true. Both
        /// tamper settings count only the exact value 1 as enabled. InternalTamper is the one value
        /// taken from the status record rather than the configuration.
        /// </summary>
        public DeviceConfiguration MapDeviceConfiguration(DataConfig config, DataStatus status, MachineData data)
        {
            EnergySavingMode? heatdisableLevel = null;

            if (Enum.IsDefined(typeof(EnergySavingMode), (int)config.HeatDisableLevel))
            {
                heatdisableLevel = (EnergySavingMode)(int)config.HeatDisableLevel;
            }

            IPNetworkMode? ipNetworkMode = null;

            if (Enum.IsDefined(typeof(IPNetworkMode), (int)config.u8IP_NetworkMode))
            {
                ipNetworkMode = (IPNetworkMode)(int)config.u8IP_NetworkMode;
            }

            var deviceConfiguration = new DeviceConfiguration
            {
                PcMode = !config.ControlledByDip,
                Buzzer = !config.BuzzerOff,
                ExternalTamper = config.TamperInput == 1,
                InternalTamperConfig = config.IRTamperInput == 1,
                InternalTamper = status.InternalTamperState,
                EnergySavingMode = heatdisableLevel,
                ShotDelay = ResolveShotDelay(config.ShotConfig),
                BlockShotOnFireAlarm = config.FireBlockEnabled,
                IPNetworkMode = ipNetworkMode,
                IP_Address = config.strIP_IP,
                IP_SubnetMask = config.strIP_Netmask,
                IP_Gateway = config.strIP_Gateway,
                IP_DNS1 = config.strIP_DNS_1,
                IP_DNS2 = config.strIP_DNS_2,

            };

            var i = 0;
            var bitArray = new BitArray(BitConverter.GetBytes(config.Dip));

            // The DIP word is unpacked from its lowest bit, so bit 0 is switch 1 and bit 9 is
            // switch 10, and Dip = 0x201 turns on switches 1 and 10. The guard needs at least ten
            // bits; a single-byte value gives only eight bits and leaves every switch at its
            // default.
            if (bitArray.Length >= 10)
            {
                deviceConfiguration.DipSwitch1 = bitArray[i++];
                deviceConfiguration.DipSwitch2 = bitArray[i++];
                deviceConfiguration.DipSwitch3 = bitArray[i++];
                deviceConfiguration.DipSwitch4 = bitArray[i++];
                deviceConfiguration.DipSwitch5 = bitArray[i++];
                deviceConfiguration.DipSwitch6 = bitArray[i++];
                deviceConfiguration.DipSwitch7 = bitArray[i++];
                deviceConfiguration.DipSwitch8 = bitArray[i++];
                deviceConfiguration.DipSwitch9 = bitArray[i++];
                deviceConfiguration.DipSwitch10 = bitArray[i];
            }

            // Both helpers write into the configuration object built above, so they must run after
            // it exists; shot mapping also needs machine data for the per-type volume limits.
            MapShotConfigs(config, deviceConfiguration, data);
            MapTriggerPolarities(config, deviceConfiguration);
            
            return deviceConfiguration;
        }

        /// <summary>
        /// The first shot config is the mandatory shot, and its delay is reported as the device's
        /// shot delay. An empty sequence or a null first entry logs a warning and gives null.
        /// </summary>
        private int? ResolveShotDelay(IEnumerable<ShotConfig> shotConfigs)
        {
            ShotConfig? mandatoryShot = shotConfigs.FirstOrDefault();
            if (mandatoryShot == null)
            {
                logger.LogWarning($"Failed to resolve shot delay from the mandatory shot config since mandatory shot was null in the shot config array.");
                return null;
            }

            return mandatoryShot.ShotDelay;
        }

        /// <summary>
        /// Entry 0 becomes the mandatory shot, and every later non-null entry is appended to the
        /// optional list in array order. Null entries are skipped, so list positions can differ
        /// from shot indices; each configuration keeps its own index through its constructor
        /// argument. When entry 0 is null, this method does not assign a mandatory configuration.
        /// </summary>
        public void MapShotConfigs(DataConfig dataConfig, DeviceConfiguration deviceConfiguration, MachineData machineData)
        {
            for (int i = 0; i < dataConfig.ShotConfig.Length; i++)
            {
                // Within this loop the index never passes the end, so the null check only catches
                // null entries stored in the array.
                ShotConfig? shot = dataConfig.ShotConfig.ElementAtOrDefault(i);
                if (shot != null)
                {
                    if(i == 0)
                    {
                        MandatoryShotConfiguration mandatoryShotConfiguration = MapMandatoryShot(shot, dataConfig, machineData, i);
                        deviceConfiguration.MandatoryShotConfiguration = mandatoryShotConfiguration;
                    }
                    else
                    {
                        OptionalShotConfiguration optionalShotConfiguration = MapOptionalShot(shot, dataConfig, machineData, i);

                        deviceConfiguration.OptionalShotConfigurations.Add(optionalShotConfiguration);
                    }
                }
            }
        }

        /// <summary>
        /// An undefined shot type is logged and treated as Inactive. Inactive matches no named case
        /// in ResolveVolumeToCoverMax, so only a configured per-shot maximum can limit that shot's
        /// volume. The requested volume is clamped to the resolved maximum before it is stored.
        /// </summary>
        public MandatoryShotConfiguration MapMandatoryShot(ShotConfig shotConfig, DataConfig dataConfig, MachineData machineData, int shotIndex)
        {
            ShotType? shotType = null;

            if (Enum.IsDefined(typeof(ShotType), (int)shotConfig.ShotType))
            {
                shotType = (ShotType)(int)shotConfig.ShotType;
            }

            if (!shotType.HasValue)
            {
                logger.LogWarning($"Failed to convert shot type integer {shotConfig.ShotType} to enum. Setting shot type to inactive.");
                shotType = ShotType.Inactive;
            }

            // Resolved after the Inactive fallback, so an undefined type is limited the same way
            // as an inactive one.
            int? volumeToCoverMax = ResolveVolumeToCoverMax(shotType.Value, shotConfig, machineData);

            var mandatoryShotConfiguration = new MandatoryShotConfiguration(shotIndex)
            {
                PulseDuration = shotConfig.ShotCfgPulseDuration,
                Visibility = shotConfig.ShotCfgVisibilityCm,
                VolumeToCover = ClampVolumeToCover(shotConfig.ShotCfgVolumeM3, volumeToCoverMax),
                VolumeToCoverMax = volumeToCoverMax,
            };
            mandatoryShotConfiguration.ShotType = shotType.Value;

            MapAvailableTriggers(dataConfig, shotIndex, mandatoryShotConfiguration);

            // Every set bit in ShotTriggerInputs adds its index, lowest first, so 0b0110 yields
            // trigger inputs 1 and 2; a mask of zero leaves the list empty.
            var array = new BitArray(new[] { shotConfig.ShotTriggerInputs });
            for (int i = 0; i < array.Count; i++)
            {
                if (array[i])
                {
                    mandatoryShotConfiguration.TriggerInputs.Add(i);
                }
            }

            return mandatoryShotConfiguration;
        }

        /// <summary>
        /// Follows MapMandatoryShot for shot type, volume and available triggers. It keeps only a
        /// single trigger input and does not set pulse duration or visibility.
        /// </summary>
        public OptionalShotConfiguration MapOptionalShot(ShotConfig shotConfig, DataConfig dataConfig, MachineData machineData, int shotIndex)
        {
            ShotType? shotType = null;
            
            if(Enum.IsDefined(typeof(ShotType), (int)shotConfig.ShotType))
            {
                shotType = (ShotType)(int)shotConfig.ShotType;
            }

            if (!shotType.HasValue)
            {
                logger.LogWarning($"Failed to convert shot type integer {shotConfig.ShotType} to enum. Setting shot type to inactive.");
                shotType = ShotType.Inactive;
            }
            
            int? triggerInput = null;

            // Only the lowest set bit is kept, so 0b0110 yields input 1; a zero mask leaves
            // TriggerInput null.
            var array = new BitArray(new[] { shotConfig.ShotTriggerInputs });

            for (int i = 0; i < array.Count; i++)
            {
                if (array[i])
                {
                    triggerInput = i;
                    break;
                }
            }
            
            int? volumeToCoverMax = ResolveVolumeToCoverMax(shotType.Value, shotConfig, machineData);

            var resultShotConfiguration = new OptionalShotConfiguration(shotIndex)
            {
                TriggerInput = triggerInput,
            };
            resultShotConfiguration.ShotType = shotType.Value;
            resultShotConfiguration.VolumeToCover = ClampVolumeToCover(shotConfig.ShotCfgVolumeM3, volumeToCoverMax);
            resultShotConfiguration.VolumeToCoverMax = volumeToCoverMax;

            MapAvailableTriggers(dataConfig, shotIndex, resultShotConfiguration);
            
            return resultShotConfiguration;
        }

        /// <summary>
        /// Chooses the upper volume limit for a shot. A nonzero per-shot maximum from the
        /// configuration wins outright; otherwise the machine's maximum for the shot type is used
        /// when positive; otherwise null is returned, meaning no limit. For example, a Turbo shot
        /// with a configured maximum of 0 and a machine Turbo maximum of 800 gives 800, while a
        /// configured 500 gives 500 whatever the machine allows.
        /// </summary>
        private static int? ResolveVolumeToCoverMax(ShotType shotType, ShotConfig shotConfig, MachineData machineData)
        {
            int resolvedShotTypeMax = shotType switch
            {
                ShotType.Standard => machineData.MaxVolumeShotType_Standard,
                ShotType.Turbo => machineData.MaxVolumeShotType_Turbo,
                ShotType.Panic => machineData.MaxVolumeShotType_Panic,
                ShotType.Warning => machineData.MaxVolumeShotType_Warning,
                _ => 0
            };

            ushort configuredMax = shotConfig.ShotCfgVolumeM3_max;
            if (configuredMax > 0)
            {
                return configuredMax;
            }

            return resolvedShotTypeMax > 0 ? resolvedShotTypeMax : null;
        }

        /// <summary>
        /// Limits the requested volume to the maximum when one exists. A request of 1200 with a
        /// maximum of 800 gives 800; with no maximum, 1200 is returned unchanged.
        /// </summary>
        private static int? ClampVolumeToCover(ushort volumeToCover, int? volumeToCoverMax)
        {
            if (!volumeToCoverMax.HasValue)
            {
                return volumeToCover;
            }

            return Math.Min(volumeToCover, volumeToCoverMax.Value);
        }

        /// <summary>
        /// The byte at the shot's own index in AvailableTriggers marks which triggers the shot may
        /// use. Only bits 0 to 4 are read, so 0x25 adds 0 and 2 and ignores bit 5. When the array
        /// is too short for this index, nothing is added.
        /// </summary>
        private static void MapAvailableTriggers(DataConfig dataConfig, int shotIndex, ShotConfiguration shot)
        {
            if (dataConfig.AvailableTriggers.Length > shotIndex)
            {
                byte value = dataConfig.AvailableTriggers[shotIndex];

                var availableTriggersBits = new BitArray(new[] { value });

                for (int j = 0; j <= 4; j++)
                {
                    if (availableTriggersBits[j])
                    {
                        shot.AvailableTriggers.Add(j);
                    }
                }
            }
        }

        /// <summary>
        /// Bits 0 to 4 of the polarity mask give primary, secondary, fire, tamper and aux in that
        /// order. A set bit means High and a clear bit means Low, so 0b00101 makes primary and fire
        /// High. The length guard ensures five bits exist before reading.
        /// </summary>
        public void MapTriggerPolarities(DataConfig config, DeviceConfiguration deviceConfiguration)
        {
            var bitArrayPolarities = new BitArray(new[] { config.InputTriggerPol });
            var i = 0;

            if (bitArrayPolarities.Length >= 5)
            {
                deviceConfiguration.TriggerInputPolarityPrimary = bitArrayPolarities[i++] ? Polarity.High : Polarity.Low;
                deviceConfiguration.TriggerInputPolaritySecondary = bitArrayPolarities[i++] ? Polarity.High : Polarity.Low;
                deviceConfiguration.TriggerInputPolarityFire = bitArrayPolarities[i++] ? Polarity.High : Polarity.Low;
                deviceConfiguration.TriggerInputPolarityTamper = bitArrayPolarities[i++] ? Polarity.High : Polarity.Low;
                deviceConfiguration.TriggerInputPolarityAux = bitArrayPolarities[i] ? Polarity.High : Polarity.Low;
            }
        }

        /// <summary>
        /// The numbered machine id fields map out of sequence: id 2 is the customer name, id 1 the
        /// location, id 3 the street and id 4 the city.
        /// </summary>
        public static Identity MapIdentity(DataConfig config) => new Identity
        {
            CustomerName = config.MachineId2,
            MachineLocation = config.MachineId1,
            Street = config.MachineId3,
            City = config.MachineId4
        };

        /// <summary>
        /// Fluid status becomes null when the enum does not define the code. The maximum level
        /// comes from the machine data, while the current level and remaining mandatory shots come
        /// from the live status.
        /// </summary>
        public static DeviceFluid MapFluid(DataStatus status, MachineData machineData)
        {
            FluidStatus? fluidStatus = null;

            if (Enum.IsDefined(typeof(FluidStatus), status.FluidStatus))
            {
                fluidStatus = (FluidStatus)status.FluidStatus;
            }

            return new DeviceFluid
            {
                ShotsLeft = status.ShotsLeft_Mandatory,
                FluidLevel = status.FluidLevel,
                FluidStatus = fluidStatus,
                FluidLevelMax = machineData.FluidVolume,
            };
        }

        /// <summary>
        /// Copies the real-time clock fields unvalidated, so unlike MapDate nothing here can fail
        /// on impossible values.
        /// </summary>
        public static DeviceClock MapClock(DataStatus status) => new DeviceClock
        {
            ClockSecond = status.RtcSecond,
            ClockMinute = status.RtcMinute,
            ClockHour = status.RtcHour,
            ClockWeekday = status.RtcWeekday,
            ClockDay = status.RtcDay,
            ClockMonth = status.RtcMonth,
            ClockYear = status.RtcYear
        };

        /// <summary>
        /// An undefined battery health code yields a null status; the detection flag and the
        /// millivolt readings are copied unchanged.
        /// </summary>
        public static DeviceBattery MapBattery(DataStatus status)
        {
            BatteryStatus? batterystatus = null;

            if (Enum.IsDefined(typeof(BatteryStatus), status.BatteryHealth))
            {
                batterystatus = (BatteryStatus)status.BatteryHealth;
            }

            return new DeviceBattery
            {
                BatteryStatus = batterystatus,
                BatteryDetected = status.BatteryDetected,
                Voltage = status.BatteryVoltageMv,
                TestVoltageLoad = status.BatteryLoadTest_Vload_mV,
                TestVoltageDiff = status.BatteryLoadTest_Vdiff_mV
            };
        }

        /// <summary>
        /// Reports the network addresses the device currently holds according to its status,
        /// separate from the configured addresses that MapDeviceConfiguration copies from the
        /// configuration record.
        /// </summary>
        public static DeviceIP? MapIP(DataStatus status) => new DeviceIP
        {
            IP_ConnectionStatus = status.u8IP_ConnectionStatus,
            IP_Address = status.strIP_IP,
            IP_Netmask = status.strIP_Netmask,
            IP_Gateway = status.strIP_Gateway,
            IP_DNS_1  = status.strIP_DNS_1,
            IP_DNS_2  = status.strIP_DNS_2,
        };

        /// <summary>
        /// Expects a string of exactly three dot-separated integers and returns them as major,
        /// minor and patch. A null string, a different number of parts, or any part that is not an
        /// integer is logged as an error and gives null. A two-part or four-part string is
        /// therefore rejected, not padded or truncated.
        /// </summary>
        public FirmwareVersion? MapFirmwareVersion(MachineData data)
        {
            if (data.SoftwareVersion == null)
            {
                logger.LogError("Software Version was null.");
                return null;
            }

            var parts = data.SoftwareVersion.Split(".");

            if (parts.Length != 3)
            {
                logger.LogError("Software Version could not be resolved: " + data.SoftwareVersion);
                return null;
            }

            var major = parts[0];
            var minor = parts[1];
            var patch = parts[2];

            if (!int.TryParse(major, out var majorVersion) || !int.TryParse(minor, out var minorVersion) || !int.TryParse(patch, out var patchVersion))
            {
                logger.LogError("Software Version could not be resolved: " + data.SoftwareVersion);
                return null;
            }

            return new FirmwareVersion(majorVersion, minorVersion, patchVersion);
        }

        /// <summary>
        /// AutoMapper's two-argument Map writes the source's members onto the existing destination
        /// instance and returns it. Which members are copied depends on the mapping profiles
        /// registered with the injected IMapper.
        /// </summary>
        public Device MergeDevices(Device source, Device destination) => autoMapper.Map<Device, Device>(source, destination);
    }
}

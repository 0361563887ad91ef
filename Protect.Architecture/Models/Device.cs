/*
 * Collects the state of one device in a single mutable object, built from a serial number that can
 * still be changed afterwards. Most scalar readings are nullable, so null can mean a value was
 * never assigned while zero stays a real reading. The error, warning and log lists start empty
 * rather than null. Nested objects such as configuration, battery, fluid, clock and IP settings
 * are plain references that stay null until a caller assigns them. Each trigger flag has its own
 * timestamp property, and the class does nothing to keep a flag and its timestamp in step.
 */
using System;
using System.Collections.Generic;
using Protect.Architecture.Models.Enums;

namespace Protect.Architecture.Models;

/// <summary>
/// Device model.
/// </summary>
public class Device(string serialNumber)
{
    /// <summary>
    /// Current errors in the device.
    /// </summary>
    public List<ErrorCode> Errors { get; set; } = [];
    /// <summary>
    /// Current warnings in the device.
    /// </summary>
    public List<WarningCode> Warnings { get; set; } = [];
    /// <summary>
    /// Current audit logs in the device or an empty <see cref="List{T}"/>. 
    /// </summary>
    public List<DeviceLog> Logs { get; set; } = [];
    /// <summary>
    /// The machines serial number.
    /// </summary>
    public string SerialNumber { get; set; } = serialNumber;
    /// <summary>
    /// The machine's serial number.
    /// </summary>
    public string MachineSerialNumber { get; set; }
    /// <summary>
    /// The machine's name.
    /// </summary>
    public string MachineName { get; set; }
    /// <summary>
    /// The machine's heater temperature.
    /// </summary>
    public double? HeaterTemperature { get; set; }
    /// <summary>
    /// The machine's board temperature.
    /// </summary>
    public double? BoardTemperature { get; set; }
    /// <summary>
    /// Lowest Energy settings
    /// </summary>
    public int? LowestEnergyModeHeatupTime { get; set; }
    /// <summary>
    /// Lowest Energy settings
    /// </summary>
    public int? LowestEnergyModePower { get; set; }
    /// <summary>
    /// Low Energy settings
    /// </summary>
    public int? LowEnergyModeHeatupTime { get; set; }
    /// <summary>
    /// Low Energy settings
    /// </summary>
    public int? LowEnergyModePower { get; set; }
    /// <summary>
    /// The machine's identity.
    /// </summary>
    public Identity Identity { get; set; }

    /// <summary>
    /// Stays null until assigned, so a call such as IsOlderThan on it needs a null check first.
    /// </summary>
    public FirmwareVersion FirmwareVersion { get; set; }

    /// <summary>
    /// A single byte, so values run from 0 to 255; null means no value has been set.
    /// </summary>
    public byte? HardwareVersion { get; set; }

    public DeviceStatus? Status { get; set; }

    public FogStatus? FogStatus { get; set; }

    public bool? ServiceMode { get; set; }

    public bool? Mains { get; set; }

    /// <summary>
    /// This and the two power values are stored as raw bytes from 0 to 255, with no scaling applied
    /// in this class.
    /// </summary>
    public byte? NominalMainsVoltage { get; set; }

    public byte? HeaterPower { get; set; }

    public byte? PumpPower { get; set; }

    public ZeroCrossDiagnostics ZeroCrossDiagnostics { get; set; }

    public HeaterThermalDiagnostics HeaterThermalDiagnostics { get; set; }

    /// <summary>
    /// Service, battery and fluid dates use DateTimeOffset and keep their offset, unlike the
    /// trigger timestamps below, which are DateTime and carry no offset.
    /// </summary>
    public DateTimeOffset? LastService { get; set; }

    public DateTimeOffset? LastBatteryChange { get; set; }

    public DateTimeOffset? LastFluidChange { get; set; }

    public DeviceConfiguration DeviceConfiguration { get; set; }

    public DeviceBattery DeviceBattery { get; set; }

    public DeviceFluid DeviceFluid { get; set; }

    public DeviceClock DeviceClock { get; set; }

    public DeviceIP DeviceIP { get; set; }

    /// <summary>
    /// Each trigger flag is a non-nullable bool that defaults to false and is paired with a
    /// nullable timestamp; setting one does not set the other.
    /// </summary>
    public bool DisarmTriggered { get; set; }

    public DateTime? DisarmTriggeredTimeStamp { get; set; }

    public bool PrimaryTriggered { get; set; }

    public DateTime? PrimaryTriggeredTimeStamp { get; set; }

    public bool SecondaryTriggered { get; set; }

    public DateTime? SecondaryTriggeredTimeStamp { get; set; }

    public bool FireTriggered { get; set; }

    public DateTime? FireTriggeredTimeStamp { get; set; }

    public bool TamperTriggered { get; set; }

    public DateTime? TamperTriggeredTimeStamp { get; set; }

    public bool AuxTriggered { get; set; }

    public DateTime? AuxTriggeredTimeStamp { get; set; }
    /// <summary>
    /// The shot flags follow the same flag-plus-timestamp pattern for one mandatory shot and three
    /// optional shots numbered 1 to 3.
    /// </summary>
    public bool MandatoryShotTriggered { get; set; }

    public DateTime? MandatoryShotTriggeredTimeStamp { get; set; }

    public bool OptionalShot1Triggered { get; set; }

    public DateTime? OptionalShot1TriggeredTimeStamp { get; set; }

    public bool OptionalShot2Triggered { get; set; }

    public DateTime? OptionalShot2TriggeredTimeStamp { get; set; }

    public bool OptionalShot3Triggered { get; set; }

    public DateTime? OptionalShot3TriggeredTimeStamp { get; set; }

    /// <summary>
    /// Only dip positions 6 and 7 have a pulse time, while the fog amounts below cover all eight
    /// positions, 0 to 7.
    /// </summary>
    public int? PulseTimeDip6 { get; set; }

    public int? PulseTimeDip7 { get; set; }

    /// <summary>
    /// Each of six inputs gets an optional functionality setting: disable, primary, secondary,
    /// fire, tamper and aux.
    /// </summary>
    public InputFunctionality? InputDisableFunctionality { get; set; }

    public InputFunctionality? InputPrimaryFunctionality { get; set; }

    public InputFunctionality? InputSecondaryFunctionality { get; set; }

    public InputFunctionality? InputFireFunctionality { get; set; }

    public InputFunctionality? InputTamperFunctionality { get; set; }

    public InputFunctionality? InputAuxFunctionality { get; set; }

    public int? Dip0FogAmount { get; set; }

    public int? Dip1FogAmount { get; set; }

    public int? Dip2FogAmount { get; set; }

    public int? Dip3FogAmount { get; set; }

    public int? Dip4FogAmount { get; set; }

    public int? Dip5FogAmount { get; set; }

    public int? Dip6FogAmount { get; set; }

    public int? Dip7FogAmount { get; set; }

    //Report System
    public string strSystemReportText { get; set; }
    /// <summary>
    /// Stored as an int rather than a bool, and this class places no limit on its value.
    /// </summary>
    public int iNewSystemReportAvailable { get; set; }

    /// <summary>
    /// The lifetime counters are unsigned 32-bit values, so a seconds counter tops out at
    /// 4,294,967,295, which is about 136 years of continuous time (4,294,967,295 / 31,536,000).
    /// </summary>
    public uint iMachineLifetime_ON_time_seconds { get; set; }

    public uint iMachineLifetime_Heat_time_seconds { get; set; }

    public uint iMachineLifetime_Shots { get; set; }

    /// <summary>
    /// Relay states are plain bools that default to false, so an unset relay reads the same as one
    /// explicitly set to false.
    /// </summary>
    public bool Relay_Fog { get; set; }

    public bool Relay_Fluid { get; set; }

    public bool Relay_Fault { get; set; }

    public bool Relay_Tamper { get; set; }

    public bool Relay_AUX { get; set; }
}

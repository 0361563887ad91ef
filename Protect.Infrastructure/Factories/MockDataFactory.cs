/*
 * Builds one Device for tests or demos through a single static factory method, keeping any
 * non-null argument the caller supplies and filling the rest with defaults. All date defaults are
 * offsets from a UTC time held in a static field, so they depend on when the type was first
 * initialized rather than on when each call runs. Properties without a matching parameter, such as
 * the battery and fluid change dates, machine name, power figures, zero-cross diagnostics and
 * error list, take the same values on every call.
 */
using System;
using System.Collections.Generic;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;

namespace Protect.Infrastructure.Factories
{
    /// <summary>
    /// Builds a fully populated sample device; every parameter left null falls back to a fixed
    /// sample value.
    /// </summary>
    public static class MockDataFactory
    {
        /// <summary>
        /// Captured once per process, so every sample device built in the same run shares the same
        /// base time and matching dates.
        /// </summary>
        private static readonly DateTimeOffset DateTimeOffsetNow = DateTimeOffset.UtcNow;
        /// <summary>
        /// Every date default below is an offset from this UTC value. For example, if it holds time
        /// T, LastService defaults to T minus one year plus 15 days, roughly 350 days before T.
        /// LastBatteryChange and LastFluidChange both become T minus two years plus 15 days,
        /// roughly 715 days before T.
        /// </summary>
        private static readonly DateTime DateTimeNow = DateTime.UtcNow;

        /// <summary>
        /// Each fallback uses ??, so only null triggers a default. Passing heaterTemperature 0 or
        /// serviceMode false keeps those values instead of the defaults of 150 and true. A supplied
        /// object such as battery or deviceConfiguration is assigned as it is: it is not merged
        /// with the default contents, so any property left unset on it stays at its own value.
        /// </summary>
        public static Device CreateMockDevice(
            string serialNumber = null,
            Identity address = null,
            DateTime? lastService = null,
            DeviceStatus? deviceStatus = null,
            DeviceBattery battery = null,
            DeviceFluid deviceFluid = null,
            FirmwareVersion version = null,
            DeviceConfiguration deviceConfiguration = null,
            int? heaterTemperature = null,
            bool? serviceMode = null)
        {
            // Default nested objects are created anew on each call, so changing the configuration,
            // battery, fluid or identity of one returned device does not affect another device
            // built with defaults. The error list is likewise a new list each time, holding E11
            // followed by E9. A caller who passes the same object to several calls shares that one
            // instance across all the resulting devices.
            return new Device(serialNumber ?? "Y7139836")
            {
                LastService = lastService ?? DateTimeNow.AddYears(-1).AddDays(15),
                LastBatteryChange = DateTimeNow.AddYears(-2).AddDays(15),
                LastFluidChange = DateTimeNow.AddYears(-2).AddDays(15),
                Status = deviceStatus ?? DeviceStatus.BatteryLowNoFog,
                DeviceBattery = battery ?? new DeviceBattery
                {
                    BatteryStatus = BatteryStatus.Unknown,
                    BatteryDetected = true,
                },
                MachineName = "NGFC0",
                Identity = address ?? new Identity
                {
                    City = "Sampletown 1000",
                    Street = "Example Street 1",
                    MachineLocation = "3rd Floor",
                    CustomerName = "Example Savings Bank",
                },
                DeviceFluid = deviceFluid ?? new DeviceFluid()
                {
                    ShotsLeft = 1,
                    FluidLevel = 100
                },
                FirmwareVersion = version ?? new FirmwareVersion(1, 0, 0),
                DeviceConfiguration = deviceConfiguration ?? new DeviceConfiguration
                {
                    PcMode = true,
                    OptionalShotConfigurations = new List<OptionalShotConfiguration>()
                    {
                        new OptionalShotConfiguration(1)
                        {
                            // Optional shots 1 to 3 are bound to trigger inputs 2 to 4 in order,
                            // leaving input 1 to the mandatory shot alone, though that shot also
                            // listens on input 2.
                            ShotType = ShotType.Standard,
                            TriggerInput = 2,
                        },
                        new OptionalShotConfiguration(2)
                        {
                            ShotType = ShotType.Standard,
                            TriggerInput = 3,
                        },
                        new OptionalShotConfiguration(3)
                        {
                            ShotType = ShotType.Standard,
                            TriggerInput = 4,
                        },
                    },
                    EnergySavingMode = EnergySavingMode.Low,
                    Buzzer = true,
                    DipSwitch1 = true,
                    DipSwitch2 = false,
                    DipSwitch3 = true,
                    DipSwitch4 = false,
                    DipSwitch5 = true,
                    DipSwitch6 = false,
                    DipSwitch7 = true,
                    DipSwitch8 = false,
                    DipSwitch9 = true,
                    DipSwitch10 = false,
                    ShotDelay = 6,
                    TriggerInputPolarityPrimary = Polarity.Low,
                    TriggerInputPolaritySecondary = Polarity.High,
                    TriggerInputPolarityFire = Polarity.Low,
                    TriggerInputPolarityTamper = Polarity.High,
                    TriggerInputPolarityAux = Polarity.Low,
                    BlockShotOnFireAlarm = true,
                    MandatoryShotConfiguration = new MandatoryShotConfiguration(0)
                    {
                        ShotType = ShotType.Standard,
                        PulseDuration = 5,
                        Visibility = 3000,
                        VolumeToCover = 3,
                        TriggerInputs = { 1, 2 },
                    },
                    ExternalTamper = true,
                },
                HeaterTemperature = heaterTemperature ?? 150,
                Mains = true,
                HeaterPower = 30,
                PumpPower = 0,
                ZeroCrossDiagnostics = new ZeroCrossDiagnostics()
                {
                    LastCountPerSecond = 60,
                    MinCountPerSecond = 59,
                    MaxCountPerSecond = 61,
                    InvalidWindows = 0,
                    TotalCount = 123456,
                    Stable = true,
                },
                HardwareVersion = 7,
                LowEnergyModeHeatupTime = 5,
                LowEnergyModePower = 30,
                LowestEnergyModeHeatupTime = 15,
                LowestEnergyModePower = 15,
                ServiceMode = serviceMode ?? true,
                Errors = new List<ErrorCode>
                {
                    ErrorCode.E11,
                    ErrorCode.E9,
                }
            };
        }
    }
}

/*
 * Turns the selected device's battery data into display text and alert flags for the UI. Every
 * property reads `deviceViewModel.SelectedDevice` each time it is read, so nothing about the
 * battery is cached here. The replacement countdown and date both add the configured
 * `BatteryLifeSpan` to the device's `LastBatteryChange`. The type and the shared device view model
 * are passed to `DeviceEventsViewModelBase`, which this class builds on.
 */
using System;
using Protect.Architecture.Configuration;
using Protect.Architecture.EventArgs;
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Localization;

namespace Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceReadingViewModels
{
    public class BatteryReadingViewModel : DeviceEventsViewModelBase, IBatteryReadingViewModel
    {
        private readonly IDeviceViewModel deviceViewModel;
        private readonly IDomainSettings domainSettings;

        public BatteryReadingViewModel(IDeviceViewModel deviceViewModel, IDomainSettings domainSettings) : base(typeof(BatteryReadingViewModel), deviceViewModel)
        {
            this.deviceViewModel = deviceViewModel;
            this.domainSettings = domainSettings;
        }

        #region GUI Support functions and fields

        public string? BatteryStatus
        {
            get
            {
                // `BatteryDetected` is also false when there is no device or no battery data, so
                // the upper-cased "NotDetected" text takes priority over any status value.
                if (BatteryDetected == false)
                {
                    return Localizer.Instance["NotDetected"].ToUpperInvariant();
                }

                // Returns null when the device, its battery or its status is missing.
                return deviceViewModel.SelectedDevice?.DeviceBattery?.BatteryStatus?.Translate();
            }
        }

        public bool BatteryDetected => deviceViewModel.SelectedDevice?.DeviceBattery?.BatteryDetected == true;

        public bool BatteryDead => deviceViewModel.SelectedDevice?.DeviceBattery?.BatteryStatus == Protect.Architecture.Models.Enums.BatteryStatus.Dead;

        /// <summary>
        /// The border alert is broader than `StatusHighlightAlert`: battery warnings and errors
        /// colour only the border, not the status text.
        /// </summary>
        public bool BorderHighlightAlert => !BatteryDetected || BatteryDead || HasBatteryWarnings || HasBatteryErrors;

        public bool StatusHighlightAlert => !BatteryDetected || BatteryDead;

        /// <summary>
        /// The whole warning list of the device is handed to the battery's check, and `== true`
        /// turns a null result from a missing device or battery into false.
        /// </summary>
        private bool HasBatteryWarnings => deviceViewModel.SelectedDevice?.DeviceBattery?.HasBatteryWarnings(deviceViewModel.SelectedDevice.Warnings) == true;

        private bool HasBatteryErrors => deviceViewModel.SelectedDevice?.DeviceBattery?.HasBatteryErrors(deviceViewModel.SelectedDevice.Errors) == true;

        /// <summary>
        /// Negative once the replacement is overdue. For example, a change 100 days ago with a
        /// 365-day lifespan gives about 265 days.
        /// </summary>
        private TimeSpan? TimeUntilBatteryChange => deviceViewModel.SelectedDevice?.LastBatteryChange == null ? null : deviceViewModel.SelectedDevice.LastBatteryChange!.Value.Add(domainSettings.BatteryLifeSpan) - DateTimeOffset.Now;

        /// <summary>
        /// `Days` is the whole-day part, truncated toward zero. Below -3650 the text shows 0 with
        /// the singular form. Exactly 1 uses the singular. Every other value, including 0 and small
        /// negatives such as -5, uses the plural form with that number.
        /// </summary>
        public string? BatteryReplacementDateInfo => TimeUntilBatteryChange == null ? null : TimeUntilBatteryChange.Value.Days < -3650 ? string.Format(Localizer.Instance["ReplaceInDay"], 0) : TimeUntilBatteryChange.Value.Days == 1 ? string.Format(Localizer.Instance["ReplaceInDay"], TimeUntilBatteryChange.Value.Days) : string.Format(Localizer.Instance["ReplaceInDays"], TimeUntilBatteryChange.Value.Days);

        public string? BatteryReplacementDate => getBatteryReplacementDate();

        private string? getBatteryReplacementDate()
        {
            String? batteryDate2Display = "";

            if (deviceViewModel.SelectedDevice?.LastBatteryChange == null)
            {
                batteryDate2Display = null;
            }
            else
            {
                // Any change dated in 2022 or earlier shows the "LastServiceNA" text instead of a
                // computed date.
                if (deviceViewModel.SelectedDevice?.LastBatteryChange!.Value.Year <= 2022)
                {
                    batteryDate2Display = $"({Localizer.Instance["LastServiceNA"]})";
                }
                else
                {
                    // The `d` format gives the short date pattern of the current culture, wrapped
                    // in parentheses.
                    batteryDate2Display = $"({deviceViewModel.SelectedDevice.LastBatteryChange!.Value.Add(domainSettings.BatteryLifeSpan):d})"; // Display the date it needs to be replaced
                }
            }

            return batteryDate2Display;
        }

        public string? Voltage
        {
            get
            {
                if (deviceViewModel.SelectedDevice?.DeviceBattery?.Voltage == null)
                {
                    return null;
                }

                // The reading is divided by 1000 and shown in volts with one decimal, so 3600
                // becomes "3.6 V". A field width of 1 adds no padding.
                return string.Format("{0, 1:F1} V", deviceViewModel.SelectedDevice?.DeviceBattery?.Voltage / 1000.0);
            }
        }

        #endregion
    }
}

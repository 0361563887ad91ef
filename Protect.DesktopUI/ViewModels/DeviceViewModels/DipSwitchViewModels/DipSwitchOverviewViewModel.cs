/*
 * Translates the selected device's DIP switch states into display text, grouped by function. It
 * also tracks which function group is highlighted. Each `Switch` property reads
 * `DeviceConfiguration` live and is null when there is no device or configuration. Each
 * description then returns null in that case instead of guessing a state. Setting `DipSwitchView`
 * raises notifications for all properties, so the five highlight flags change together.
 */
using System;
using Protect.Architecture.Configuration;
using Protect.Architecture.EventArgs;
using Protect.Architecture.Models;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.Enums;
using Protect.Infrastructure.Helpers;

namespace Protect.DesktopUI.ViewModels.DeviceViewModels.DipSwitchViewModels
{
    public class DipSwitchOverviewViewModel : DeviceEventsViewModelBase, IDipSwitchOverviewViewModel
    {
        private readonly IDeviceViewModel deviceViewModel;
        private readonly IDomainSettings domainSettings;
        /// <summary>
        /// Null means no function group is highlighted.
        /// </summary>
        private DipSwitchView? dipSwitchView;

        public DipSwitchOverviewViewModel(IDeviceViewModel deviceViewModel, IDomainSettings domainSettings) : base(typeof(DipSwitchOverviewViewModel), deviceViewModel)
        {
            this.deviceViewModel = deviceViewModel;
            this.domainSettings = domainSettings;
        }

        public DipSwitchView? DipSwitchView
        {
            get => dipSwitchView;

            set
            {
                dipSwitchView = value;
                // Notifies every property, because each highlight flag is computed from this
                // value.
                this.RaiseAllProperties(GetType());
            }
        }

        #region GUI Support functions and fields

        public bool EnergySavingViewHighlight => DipSwitchView == ViewModels.Enums.DipSwitchView.EnergySaving;
        public bool FogAmountViewHighlight => DipSwitchView == ViewModels.Enums.DipSwitchView.FogAmount;
        public bool TriggerViewHighlight => DipSwitchView == ViewModels.Enums.DipSwitchView.Trigger;
        public bool FireAlarmDelayViewHighlight => DipSwitchView == ViewModels.Enums.DipSwitchView.FireAlarmDelay;
        public bool BuzzerViewHighlight => DipSwitchView == ViewModels.Enums.DipSwitchView.Buzzer;

        /// <summary>
        /// Switch 1 controls energy saving: unknown gives null, on gives upper-cased "Enabled", off
        /// gives upper-cased "Disabled".
        /// </summary>
        public string? EnergySavingStatus => Switch1 == null ? null : Switch1.Value ? Localizer.Instance["Enabled"].ToUpperInvariant() : Localizer.Instance["Disabled"].ToUpperInvariant();

        public string? FogAmount
        {
            get
            {
                // Switches 2 to 4 together select the fog amount, so if any one is unknown nothing
                // is shown.
                if (Switch2 == null || Switch3 == null || Switch4 == null)
                {
                    return null;
                }

                // With all three switches off this returns before the shot-volume lookup, so
                // `ResolveShotVolume` is never called with three false values from here.
                if (FogAmountDemoMode)
                {
                    return Localizer.Instance["DemoMode"];
                }

                var sw2 = Switch2.Value;
                var sw3 = Switch3.Value;
                var sw4 = Switch4.Value;

                // The device is passed along with the three switch values. The result is shown
                // with the localized "m3" unit.
                var shotVolume = FogAmountHelper.ResolveShotVolume(sw2, sw3, sw4, deviceViewModel.SelectedDevice);

                return $"{shotVolume} {Localizer.Instance["m3"]}";
            }
        }

        /// <summary>
        /// Requires all three to be explicitly off. A null switch compares as not equal to false,
        /// so unknown states are not demo mode.
        /// </summary>
        public bool FogAmountDemoMode => Switch2 == false && Switch3 == false && Switch4 == false;

        public string? PulseTime
        {
            get
            {
                if (Switch2 == null || Switch3 == null || Switch4 == null)
                {
                    return null;
                }

                var sw2 = Switch2.Value;
                var sw3 = Switch3.Value;
                var sw4 = Switch4.Value;

                // Only two combinations have a pulse time. Switch 2 off with 3 and 4 on uses
                // `PulseTimeDip6`, and all three on uses `PulseTimeDip7`. For example, all on with
                // `PulseTimeDip7` = 5 gives the "MaintainFog" text, ": 5", then the "MinutesShort"
                // text.
                if (sw2 == false && sw3 && sw4)
                {
                    if (deviceViewModel.SelectedDevice?.PulseTimeDip6 != null)
                    {
                        return $"{Localizer.Instance["MaintainFog"]}: {deviceViewModel.SelectedDevice.PulseTimeDip6} {Localizer.Instance["MinutesShort"]}";
                    }
                }

                if (sw2 && sw3 && sw4)
                {
                    if (deviceViewModel.SelectedDevice?.PulseTimeDip7 != null)
                    {
                        return $"{Localizer.Instance["MaintainFog"]}: {deviceViewModel.SelectedDevice.PulseTimeDip7} {Localizer.Instance["MinutesShort"]}";
                    }
                }

                // Reached for every other combination, or when the matching pulse time is missing
                // on the device.
                return null;
            }
        }

        /// <summary>
        /// Evaluates the whole `PulseTime` getter on each read.
        /// </summary>
        public bool PulseTimeVisible => PulseTime != null;

        public string? PrimaryTriggerDescription
        {
            get
            {
                if (Switch5 == null)
                {
                    return null;
                }

                // Switch 5 is the primary trigger: on shows the literal "12 V", off shows the
                // localized "OpenCircuit" text.
                return Switch5.Value ? "12 V" : Localizer.Instance["OpenCircuit"];
            }
        }

        public string? SecondaryTriggerDescription
        {
            get
            {
                if (Switch6 == null)
                {
                    return null;
                }

                // Same mapping as the primary trigger, using switch 6.
                return Switch6.Value ? "12 V" : Localizer.Instance["OpenCircuit"];
            }
        }

        public string? AuxTriggerDescription
        {
            get
            {
                if (Switch7 == null)
                {
                    return null;
                }

                // Same mapping again, using switch 7 for the aux input.
                return Switch7.Value ? "12 V" : Localizer.Instance["OpenCircuit"];
            }
        }

        public string? FireAlarmDelay
        {
            get
            {
                if (Switch8 == null)
                {
                    return null;
                }

                // Switch 8 on shows `DefaultFireAlarmDelay` from the domain settings in seconds.
                // Off always shows 0 seconds.
                return Switch8.Value ? $"{domainSettings.DefaultFireAlarmDelay} {Localizer.Instance["SecondsShort"].ToUpperInvariant()}" : $"0 {Localizer.Instance["SecondsShort"].ToUpperInvariant()}";
            }
        }

        /// <summary>
        /// Switch 10 maps to the buzzer with the same Enabled/Disabled text as switch 1.
        /// </summary>
        public string? BuzzerStatus => Switch10 == null ? null : Switch10.Value ? Localizer.Instance["Enabled"].ToUpperInvariant() : Localizer.Instance["Disabled"].ToUpperInvariant();
        #endregion

        #region Device DIP Switches

        /// <summary>
        /// Each switch is null when the device or its configuration is missing, and the text
        /// properties above depend on that.
        /// </summary>
        public bool? Switch1 => deviceViewModel.SelectedDevice?.DeviceConfiguration?.DipSwitch1;

        public bool? Switch2 => deviceViewModel.SelectedDevice?.DeviceConfiguration?.DipSwitch2;

        public bool? Switch3 => deviceViewModel.SelectedDevice?.DeviceConfiguration?.DipSwitch3;

        public bool? Switch4 => deviceViewModel.SelectedDevice?.DeviceConfiguration?.DipSwitch4;

        public bool? Switch5 => deviceViewModel.SelectedDevice?.DeviceConfiguration?.DipSwitch5;

        public bool? Switch6 => deviceViewModel.SelectedDevice?.DeviceConfiguration?.DipSwitch6;

        public bool? Switch7 => deviceViewModel.SelectedDevice?.DeviceConfiguration?.DipSwitch7;

        public bool? Switch8 => deviceViewModel.SelectedDevice?.DeviceConfiguration?.DipSwitch8;

        public bool? Switch9 => deviceViewModel.SelectedDevice?.DeviceConfiguration?.DipSwitch9;

        public bool? Switch10 => deviceViewModel.SelectedDevice?.DeviceConfiguration?.DipSwitch10;
        #endregion
    }
}

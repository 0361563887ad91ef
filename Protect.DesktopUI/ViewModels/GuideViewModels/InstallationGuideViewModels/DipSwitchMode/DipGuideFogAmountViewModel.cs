/*
 * Shows the fog-amount step: the shot volume and pulse time selected by DIP switches 2, 3 and 4 of
 * the selected device, with a fog amount table view model exposed alongside. All values are
 * computed on read, so both device events raise notifications for every property. The shot volume
 * comes from FogAmountHelper, which is also given the device, while pulse times are read straight
 * from the device.
 */
using Protect.Architecture.EventArgs;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.Components;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using Protect.Infrastructure.Helpers;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.DipSwitchMode
{
    public class DipGuideFogAmountViewModel : StepperViewModel, IDipGuideFogAmountViewModel
    {
        private readonly IDeviceViewModel deviceViewModel;

        public DipGuideFogAmountViewModel(IDeviceViewModel deviceViewModel, IFogAmountTableViewModel fogAmountTableViewModel)
        {
            this.deviceViewModel = deviceViewModel;
            deviceViewModel.DeviceChanged += OnDeviceChanged;
            deviceViewModel.DeviceUpdated += OnDeviceUpdated;
            FogAmountTableViewModel = fogAmountTableViewModel;
        }

        private void OnDeviceUpdated(object? sender, DeviceEventArgs e)
        {
            this.RaiseAllProperties(GetType());
        }

        private void OnDeviceChanged(object? sender, DeviceEventArgs e)
        {
            this.RaiseAllProperties(GetType());
        }

        public IFogAmountTableViewModel FogAmountTableViewModel { get; }
        public bool? Switch2 => deviceViewModel.SelectedDevice?.DeviceConfiguration?.DipSwitch2;
        public bool? Switch3 => deviceViewModel.SelectedDevice?.DeviceConfiguration?.DipSwitch3;
        public bool? Switch4 => deviceViewModel.SelectedDevice?.DeviceConfiguration?.DipSwitch4;

        public string? FogAmount
        {
            get
            {
                // Any unknown switch gives null before the demo check runs. All three off then
                // gives the localized demo-mode text instead of a volume.
                if (Switch2 is null || Switch3 is null || Switch4 is null)
                {
                    return null;
                }

                if (FogAmountDemoMode)
                {
                    return Localizer.Instance["DemoMode"];
                }

                var sw2 = Switch2.Value;
                var sw3 = Switch3.Value;
                var sw4 = Switch4.Value;

                var shotVolume = FogAmountHelper.ResolveShotVolume(sw2, sw3, sw4, deviceViewModel.SelectedDevice);
                return $"{shotVolume} {Localizer.Instance["m3"]}";
            }
        }

        /// <summary>
        /// True only when all three switches are known and off. A null switch fails the pattern, so
        /// it yields false.
        /// </summary>
        public bool FogAmountDemoMode
        {
            get
            {
                return Switch2 is false && Switch3 is false && Switch4 is false;
            }
        }

        /// <summary>
        /// Only two combinations have a pulse time. Switch 2 off with 3 and 4 on uses
        /// PulseTimeDip6, and all three on uses PulseTimeDip7, each followed by the minutes
        /// abbreviation. Every other known combination, including demo mode, shows a dash.
        /// </summary>
        public string? PulseTime
        {
            get
            {
                if (Switch2 is null || Switch3 is null || Switch4 is null)
                {
                    return null;
                }

                var sw2 = Switch2.Value;
                var sw3 = Switch3.Value;
                var sw4 = Switch4.Value;

                return sw2 is false && sw3 is true && sw4 is true
                    ? $"{deviceViewModel.SelectedDevice?.PulseTimeDip6} {Localizer.Instance["MinutesShort"]}"
                    : sw2 is true && sw3 is true && sw4 is true
                    ? $"{deviceViewModel.SelectedDevice?.PulseTimeDip7} {Localizer.Instance["MinutesShort"]}"
                    : "-";
            }
        }
    }
}

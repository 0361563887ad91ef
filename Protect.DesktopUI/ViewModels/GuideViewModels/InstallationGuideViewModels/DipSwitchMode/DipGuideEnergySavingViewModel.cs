/*
 * Shows the energy-saving step's state from DIP switch 1 of the selected device, the same switch
 * the report writes as HeatDisable. Both device events raise notifications for all properties
 * because Switch and EnergySavingStatus are computed on read. On maps to upper-cased Enabled, off
 * to Disabled, and a missing device or configuration to null.
 */
using Protect.Architecture.EventArgs;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using System;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.DipSwitchMode
{
    public class DipGuideEnergySavingViewModel : StepperViewModel, IDipGuideEnergySavingViewModel
    {
        private readonly IDeviceViewModel deviceViewModel;

        public DipGuideEnergySavingViewModel(IDeviceViewModel deviceViewModel)
        {
            this.deviceViewModel = deviceViewModel;
            deviceViewModel.DeviceChanged += OnDeviceChanged;
            deviceViewModel.DeviceUpdated += OnDeviceUpdated;
        }

        private void OnDeviceUpdated(object? sender, DeviceEventArgs e)
        {
            this.RaiseAllProperties(GetType());
        }

        private void OnDeviceChanged(object? sender, DeviceEventArgs e)
        {
            this.RaiseAllProperties(GetType());
        }

        public bool? Switch => deviceViewModel.SelectedDevice?.DeviceConfiguration?.DipSwitch1;

        public string? EnergySavingStatus
        {
            get
            {
                return Switch is { } value
                    ? value is false
                        ? Localizer.Instance["Disabled"].ToUpperInvariant()
                        : Localizer.Instance["Enabled"].ToUpperInvariant()
                    : null;
            }
        }
    }
}

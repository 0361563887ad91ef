/*
 * Shows the buzzer step's state from DIP switch 10 of the selected device. Switch and BuzzerStatus
 * are computed on each read, so the handlers for both device events raise change notifications for
 * every property to refresh the view. The status is upper-cased localized Enabled for on, Disabled
 * for off, and null when there is no device or configuration.
 */
using Protect.Architecture.EventArgs;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.DipSwitchMode;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using System;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.DipSwitchMode
{
    public class DipGuideBuzzerViewModel : StepperViewModel, IDipGuideBuzzerViewModel
    { 
        private readonly IDeviceViewModel deviceViewModel;

        public DipGuideBuzzerViewModel(IDeviceViewModel deviceViewModel)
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

        public string? BuzzerStatus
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

        /// <summary>
        /// The same switch fills the report's Buzzer field as ON or OFF.
        /// </summary>
        public bool? Switch => deviceViewModel.SelectedDevice?.DeviceConfiguration?.DipSwitch10;
    }
}

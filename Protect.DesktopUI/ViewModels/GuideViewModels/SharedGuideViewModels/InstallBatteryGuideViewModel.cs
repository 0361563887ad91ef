/*
 * Guide step that shows whether a battery is detected on the selected device. Its properties are
 * computed from the device view model, so device change and update events re-raise all of them to
 * refresh the bindings.
 */
using Protect.Architecture.EventArgs;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using System;
using Avalonia.Collections;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.SharedGuideViewModels
{
    public class InstallBatteryGuideViewModel : StepperViewModel, IInstallBatteryGuideViewModel
    {
        private readonly IDeviceViewModel deviceViewModel;

        public InstallBatteryGuideViewModel(IDeviceViewModel deviceViewModel)
        {
            this.deviceViewModel = deviceViewModel;
            deviceViewModel.DeviceChanged += OnDeviceChanged;
            deviceViewModel.DeviceUpdated += OnDeviceUpdated;
        }

        private void OnDeviceChanged(object sender, DeviceEventArgs e)
        {
            this.RaiseAllProperties(GetType());
        }

        private void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            this.RaiseAllProperties(GetType());
        }

        /// <summary>
        /// A null BatteryInstalled, meaning no device or no battery data, is shown as "not
        /// installed". The word is lowercased to fit into the sentence.
        /// </summary>
        public string BatteryStatusDescription =>
            $"{Localizer.Instance["InstallationGuide_InstallBatteryStatusDescription"]} " +
            $"{((BatteryInstalled ?? false) ? Localizer.Instance["Installed"].ToLowerInvariant() : Localizer.Instance["NotInstalled"].ToLowerInvariant())}";

        public bool? BatteryInstalled
        {
            // Read through on every access, not stored, so the value is current when properties
            // are re-raised.
            get => deviceViewModel.SelectedDevice?.DeviceBattery?.BatteryDetected;
        }
    }
}

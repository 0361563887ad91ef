/*
 * Shows the fire-alarm delay chosen by DIP switch 8 of the selected device. Switch and
 * FireAlarmDelay are computed on read, so both device events raise notifications for every
 * property. The delay length itself comes from the domain settings, not from the device.
 */
using Protect.Architecture.Configuration;
using Protect.Architecture.EventArgs;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using System;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.DipSwitchMode
{
    public class DipGuideFireAlarmDelayViewModel : StepperViewModel, IDipGuideFireAlarmDelayViewModel
    { 
        private readonly IDeviceViewModel deviceViewModel;
        private readonly IDomainSettings domainSettings;

        public DipGuideFireAlarmDelayViewModel(IDeviceViewModel deviceViewModel, IDomainSettings domainSettings)
        {
            this.deviceViewModel = deviceViewModel;
            this.domainSettings = domainSettings;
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

        public bool? Switch => deviceViewModel.SelectedDevice?.DeviceConfiguration?.DipSwitch8;

        public string? FireAlarmDelay
        {
            get
            {
                // With no device or configuration the result is null. Off means no delay, shown as
                // "0" plus the upper-cased seconds abbreviation. On uses DefaultFireAlarmDelay, so
                // a setting of 30 reads as 30 with the same unit.
                if (Switch is null)
                {
                    return null;
                }

                return Switch.Value is false
                    ? $"0 {Localizer.Instance["SecondsShort"].ToUpperInvariant()}"
                    : $"{domainSettings.DefaultFireAlarmDelay} {Localizer.Instance["SecondsShort"].ToUpperInvariant()}";
            }
        }
    }
}

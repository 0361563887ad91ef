/*
 * Lets a guide step switch service mode on the selected device and allows moving on only once the
 * device reports it as on. Writes go out as a ServiceModeCommand through the device view model,
 * and the displayed state is read back from the device. Change or update events recheck the step
 * before re-raising all properties.
 */
using Protect.Architecture.EventArgs;
using Protect.Infrastructure;
using Protect.Infrastructure.Commands;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.DeviceViewModels;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.SharedGuideViewModels
{
    public class ServiceModeGuideViewModel : StepperViewModel, IServiceModeGuideViewModel
    {
        private readonly IDeviceViewModel deviceViewModel;

        public ServiceModeGuideViewModel(IDeviceViewModel deviceViewModel)
        {
            this.deviceViewModel = deviceViewModel;

            this.deviceViewModel.DeviceChanged += OnDeviceChanged;
            this.deviceViewModel.DeviceUpdated += OnDeviceUpdated;
        }

        /// <summary>
        /// Null when no device is selected; writing null, or writing with no device, sends nothing.
        /// </summary>
        public bool? ServiceMode
        {
            get => deviceViewModel.SelectedDevice?.ServiceMode;
            set
            {
                if (deviceViewModel.SelectedDevice is not null && value is not null)
                {
                    deviceViewModel.UpdateDevice(new ServiceModeCommand(deviceViewModel.SelectedDevice.SerialNumber, value.Value));
                }
            }
        }

        /// <summary>
        /// Example: with ServiceMode true the text is the localized ServiceMode word and the
        /// localized On word, both upper-cased and joined by a space; with no device the state is
        /// null and only the first word is returned.
        /// </summary>
        public string ServiceModeText
        {
            get
            {
                var text = Localizer.Instance["ServiceMode"].ToUpperInvariant() ?? "";
                var state = ServiceMode switch
                {
                    false => Localizer.Instance["Off"].ToUpperInvariant(),
                    true => Localizer.Instance["On"].ToUpperInvariant(),
                    _ => null
                };
                return state is null ? text : $"{text} {state}";
            }
        }
        
        private void OnDeviceChanged(object sender, DeviceEventArgs e)
        {
            CheckCanContinue();
            this.RaiseAllProperties(GetType());
        }
        
        private void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            CheckCanContinue();
            this.RaiseAllProperties(GetType());
        }
        
        /// <summary>
        /// Null, meaning no device, and false both block the step.
        /// </summary>
        private void CheckCanContinue()
        {
            CanGoNextProperty = ServiceMode == true;
        }
    }
}

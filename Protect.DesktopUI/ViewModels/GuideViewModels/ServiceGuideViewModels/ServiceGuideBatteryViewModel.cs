/*
 * Holds the answer to a service-guide question about battery replacement next to a battery reading
 * view model. It re-raises its properties whenever the injected device view model reports a device
 * change or update, and Reset clears the answer and comment before raising again.
 */
using Protect.DesktopUI.Extensions;
using System;
using ReactiveUI;
using Protect.DesktopUI.ViewModels.DeviceViewModels;
using Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceReadingViewModels;
using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.ServiceGuideViewModels
{
    public class ServiceGuideBatteryViewModel : StepperViewModel, IServiceGuideBatteryViewModel
    {
        public ServiceGuideBatteryViewModel(IDeviceViewModel deviceViewModel,
            IBatteryReadingViewModel batteryReadingViewModel)
        {
            BatteryReadingViewModel = batteryReadingViewModel;

            deviceViewModel.DeviceUpdated += OnDeviceUpdated;
            deviceViewModel.DeviceChanged += OnDeviceChanged;
        }

        public IBatteryReadingViewModel BatteryReadingViewModel { get; }

        /// <summary>
        /// Guid.NewGuid runs once per instance, so each instance gets its own group name string.
        /// </summary>
        public string BatteryChangedGroupName { get; } = Guid.NewGuid().ToString();

        private YesNoOption? batteryChanged;

        public YesNoOption? BatteryChanged
        {
            get => batteryChanged;
            set => this.RaiseAndSetIfChanged(ref batteryChanged, value);
        }
        /// <summary>
        /// Plain auto-property: assigning it raises no change notification by itself.
        /// </summary>
        public string BatteryChangedComment { get; set; }


        private void OnDeviceChanged(object sender, Architecture.EventArgs.DeviceEventArgs e) => this.RaiseAllProperties(GetType());
        private void OnDeviceUpdated(object sender, Architecture.EventArgs.DeviceEventArgs e) => this.RaiseAllProperties(GetType());
        
        /// <summary>
        /// Both answers go back to null, the unanswered state, and the closing raise also covers
        /// the comment, which notifies nothing on assignment.
        /// </summary>
        public void Reset()
        {
            BatteryChanged = null;
            BatteryChangedComment = null;
            this.RaiseAllProperties(GetType());
        }
    }
}

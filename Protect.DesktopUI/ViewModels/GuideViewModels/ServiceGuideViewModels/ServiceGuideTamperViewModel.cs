/*
 * Tracks a tamper test step with a nullable yes/no answer, a comment, and a flag set from device
 * updates. The constructor subscribes to the device view model's DeviceUpdated event. Each update
 * that arrives while this step is selected checks the selected device's configuration, and an
 * InternalTamper value of false latches TamperTriggered to true. Only Reset sets the flag back to
 * false.
 */
using System;
using Material.Icons;
using Protect.Architecture.EventArgs;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.Interfaces;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.ServiceGuideViewModels
{
    public class ServiceGuideTamperViewModel : StepperViewModel, IServiceGuideTamperViewModel
    {
        private readonly IDeviceViewModel deviceViewModel;
        private YesNoOption? testPerformed;
        private bool tamperTriggered;

        public ServiceGuideTamperViewModel(IDeviceViewModel deviceViewModel)
        {
            this.deviceViewModel = deviceViewModel;
            deviceViewModel.DeviceUpdated += OnDeviceUpdated;
        }
        
        private void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            if (IsSelected)
            {
                // The null-conditional chain gives null when there is no selected device or
                // configuration, and null does not match `is false`. So only an explicit false
                // sets the flag, while a true value leaves it as it was.
                if (deviceViewModel.SelectedDevice?.DeviceConfiguration?.InternalTamper is false)
                {
                    TamperTriggered = true;
                }
            }
        }
        
        public bool TamperTriggered
        {
            get => tamperTriggered;
            set => this.RaiseAndSetIfChanged(ref tamperTriggered, value);
        }
        
        public YesNoOption? TestPerformed
        {
            get => testPerformed;
            set => this.RaiseAndSetIfChanged(ref testPerformed, value);
        }
        
        public string Comment { get; set; }
        
        public string TamperTestPerformedGroupName { get; } = Guid.NewGuid().ToString();

        public void Reset()
        {
            TestPerformed = null;
            Comment = null;
            TamperTriggered = false;
            this.RaiseAllProperties(GetType());
        }
    }
}

/*
 * Exposes one toggle per relay of the selected device for a relay test step of a guide. Reading a
 * toggle gives the inverse of the device's relay flag, or null when no device is selected. Writing
 * any non-null value sends a RelayTestCommand for that relay through the device view model. Device
 * change and update events allow moving on and re-raise all properties, so the toggles then show
 * the flags the device reports.
 */
using Protect.Architecture.EventArgs;
using Protect.Infrastructure.Commands;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.ViewModels.DeviceViewModels;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.SharedGuideViewModels
{
    public class RelayTestGuideViewModel : StepperViewModel, IRelayTestGuideViewModel
    {
        /// <summary>
        /// Shared source of the selected device and the channel that relay test commands are sent
        /// through.
        /// </summary>
        private readonly IDeviceViewModel deviceViewModel;

        public RelayTestGuideViewModel(IDeviceViewModel deviceViewModel)
        {
            this.deviceViewModel = deviceViewModel;
            
            this.deviceViewModel.DeviceChanged += OnDeviceChanged;
            this.deviceViewModel.DeviceUpdated += OnDeviceUpdated;
        }

        /// <summary>
        /// The written value is ignored beyond its null check: true and false both send the same
        /// command, with relay index 0 here, 1 for fluid, 2 for fault, 3 for tamper and 4 for AUX.
        /// Example: writing false while serial S is selected calls RelayTest(new
        /// RelayTestCommand(S, 0)); the getter keeps showing its old value until a device event
        /// triggers a raise.
        /// </summary>
        public bool? RelayTest_Fog_Toggle
        {
            get => deviceViewModel.SelectedDevice == null ? null : !deviceViewModel.SelectedDevice.Relay_Fog;
            set
            {
                if (value is not null && deviceViewModel.SelectedDevice is not null)
                {
                    deviceViewModel.RelayTest(new RelayTestCommand(deviceViewModel.SelectedDevice.SerialNumber, 0));
                }
            }
        }

        public bool? RelayTest_Fluid_Toggle
        {
            get => deviceViewModel.SelectedDevice == null ? null : !deviceViewModel.SelectedDevice.Relay_Fluid;
            set
            {
                if (value is not null && deviceViewModel.SelectedDevice is not null)
                {
                    deviceViewModel.RelayTest(new RelayTestCommand(deviceViewModel.SelectedDevice.SerialNumber, 1));
                }
            }
        }

        public bool? RelayTest_Fault_Toggle
        {
            get => deviceViewModel.SelectedDevice == null ? null : !deviceViewModel.SelectedDevice.Relay_Fault;
            set
            {
                if (value is not null && deviceViewModel.SelectedDevice is not null)
                {
                    deviceViewModel.RelayTest(new RelayTestCommand(deviceViewModel.SelectedDevice.SerialNumber, 2));
                }
            }
        }

        public bool? RelayTest_Tamper_Toggle
        {
            get => deviceViewModel.SelectedDevice == null ? null : !deviceViewModel.SelectedDevice.Relay_Tamper;
            set
            {
                if (value is not null && deviceViewModel.SelectedDevice is not null)
                {
                    deviceViewModel.RelayTest(new RelayTestCommand(deviceViewModel.SelectedDevice.SerialNumber, 3));
                }
            }
        }

        public bool? RelayTest_AUX_Toggle
        {
            get => deviceViewModel.SelectedDevice == null ? null : !deviceViewModel.SelectedDevice.Relay_AUX;
            set
            {
                if (value is not null && deviceViewModel.SelectedDevice is not null)
                {
                    deviceViewModel.RelayTest(new RelayTestCommand(deviceViewModel.SelectedDevice.SerialNumber, 4));
                }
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
        /// Any device event lets the step continue, whatever the relay states are.
        /// </summary>
        private void CheckCanContinue()
        {
            CanGoNextProperty = true;
        }
        
        /// <summary>
        /// Holds no state of its own, so resetting only re-raises properties to match the current
        /// device.
        /// </summary>
        public void Reset()
        {
            this.RaiseAllProperties(GetType());
        }
    }
}

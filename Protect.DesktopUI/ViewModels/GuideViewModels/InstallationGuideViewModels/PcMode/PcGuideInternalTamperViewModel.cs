/*
 * Wraps the selected device's internal tamper setting as a nullable toggle for one step of the PC
 * installation guide. Reads come from the shared device view model and writes go out as an
 * IRTamperCommand through UpdateDevice, with nothing cached here. Both device events re-run the
 * continue check and re-raise notifications.
 */
using ReactiveUI;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using Protect.DesktopUI.ViewModels.Interfaces;
using Protect.DesktopUI.ViewModels.DeviceViewModels;
using Protect.Architecture.EventArgs;
using Protect.Infrastructure.Commands;
using Protect.DesktopUI.Extensions;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode
{
    public class PcGuideInternalTamperViewModel : StepperViewModel, IPcGuideInternalTamperViewModel
    {
        #region properties

        public bool? IRTamperToggle
        {
            // Null when no device is selected or it has no configuration.
            get => deviceViewModel.SelectedDevice?.DeviceConfiguration?.InternalTamperConfig;
            set
            {
                // A null value, or no selected device, sends nothing, and the toggle keeps showing
                // the device's value.
                if (value.HasValue && deviceViewModel.SelectedDevice != null)
                {

                    // Nothing is stored locally, so the getter shows the new state only once the
                    // selected device's configuration holds it.
                    deviceViewModel.UpdateDevice(new IRTamperCommand(
                        serialNumber: deviceViewModel.SelectedDevice.SerialNumber,
                        tamper: value.Value));
                        
                }
            }
        }

        #endregion

        #region private fields

        /// <summary>
        /// Supplies the selected device, takes update commands, and raises the events handled
        /// below.
        /// </summary>
        private readonly IDeviceViewModel deviceViewModel;

        #endregion

        #region constructor

        public PcGuideInternalTamperViewModel(IDeviceViewModel deviceViewModel)
        {
            this.deviceViewModel = deviceViewModel;
            this.deviceViewModel.DeviceChanged += OnDeviceChanged;
            this.deviceViewModel.DeviceUpdated += OnDeviceUpdated;
        }

        #endregion

        #region event handlers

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

        #endregion

        #region private methods

        /// <summary>
        /// Sets CanGoNextProperty to true unconditionally, so any device event leaves this step
        /// passable.
        /// </summary>
        private void CheckCanContinue()
        {
            CanGoNextProperty = true;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Only re-raises notifications and changes no device setting.
        /// </summary>
        public void Reset()
        {
            this.RaiseAllProperties(GetType());
        }

        #endregion
    }
}

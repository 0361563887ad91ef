/*
 * Clock view model tied to the selected device through the shared `IDeviceViewModel` given to the
 * base constructor.
 */
using System.Threading.Tasks;
using Protect.Architecture.EventArgs;

namespace Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceReadingViewModels
{
    public class DeviceClockViewModel : DeviceEventsViewModelBase, IDeviceClockViewModel
    {
        private readonly IDeviceViewModel deviceViewModel;

        public DeviceClockViewModel(IDeviceViewModel deviceViewModel) : base(typeof(DeviceClockViewModel), deviceViewModel)
        {
            this.deviceViewModel = deviceViewModel;
        }

        private void UpdateClock()
        {
        }

        #region GUI Support Functions

        private bool ClockOK()
        {
            return true;
        }

        #endregion

        #region Dialog Functions and Properties

        /// <summary>
        /// Does nothing and completes at once when no device is selected.
        /// </summary>
        public async Task ShowClockDialog()
        {
            if (deviceViewModel.SelectedDevice != null)
            {
            }
        }
        #endregion
    }
}

/*
 * Groups the battery, radiator and fluid reading view models under one parent so a view can bind
 * to all three through it.
 */
using Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceReadingViewModels;

namespace Protect.DesktopUI.ViewModels.DeviceViewModels
{
    public class DeviceReadingViewModel : ViewModelBase, IDeviceReadingViewModel
    {
        /// <summary>
        /// The injected instances are kept as they are and cannot be replaced later, because the
        /// properties have no setters.
        /// </summary>
        public DeviceReadingViewModel(IBatteryReadingViewModel batteryReadingViewModel, IRadiatorReadingViewModel radiatorReadingViewModel, IFluidReadingViewModel fluidReadingViewModel)
        {
            BatteryReadingViewModel = batteryReadingViewModel;
            RadiatorReadingViewModel = radiatorReadingViewModel;
            FluidReadingViewModel = fluidReadingViewModel;
        }

        public IBatteryReadingViewModel BatteryReadingViewModel { get; }
        public IRadiatorReadingViewModel RadiatorReadingViewModel { get; }
        public IFluidReadingViewModel FluidReadingViewModel { get; }
    }
}

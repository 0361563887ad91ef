/*
 * Groups the battery, radiator and fluid reading view models, all read-only, behind one contract,
 * so that a view such as DiagnosticOutputView can bind all three through one DataContext.
 */
using Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceReadingViewModels;

namespace Protect.DesktopUI.ViewModels.DeviceViewModels;

public interface IDeviceReadingViewModel
{
    IBatteryReadingViewModel BatteryReadingViewModel { get; }
    IRadiatorReadingViewModel RadiatorReadingViewModel { get; }
    IFluidReadingViewModel FluidReadingViewModel { get; }
}

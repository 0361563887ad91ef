/*
 * Contract that exposes one read-only BatteryStatus string, whose content the implementer decides.
 */
namespace Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceReadingViewModels;

public interface IBatteryReadingViewModel
{
    string BatteryStatus { get; }
}

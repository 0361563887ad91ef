namespace Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceReadingViewModels;

/// <summary>
/// The heater reading; its view binds to the implementation.
/// Callers use nothing through this contract beyond the type.
/// </summary>
public interface IRadiatorReadingViewModel
{
}

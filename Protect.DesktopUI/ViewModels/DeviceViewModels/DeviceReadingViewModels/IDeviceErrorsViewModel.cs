namespace Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceReadingViewModels;

/// <summary>
/// The selected device's errors and warnings; its view binds to the implementation.
/// Callers use nothing through this contract beyond the type.
/// </summary>
public interface IDeviceErrorsViewModel
{
}

namespace Protect.DesktopUI.ViewModels.DeviceViewModels;

/// <summary>
/// The selected device's info panel; its view binds to the implementation.
/// Callers use nothing through this contract beyond the type.
/// </summary>
public interface IDeviceInfoViewModel
{
}

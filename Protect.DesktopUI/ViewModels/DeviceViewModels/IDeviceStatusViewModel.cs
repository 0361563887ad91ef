namespace Protect.DesktopUI.ViewModels.DeviceViewModels;

/// <summary>
/// The selected device's status panel; its view binds to the implementation.
/// Callers use nothing through this contract beyond the type.
/// </summary>
public interface IDeviceStatusViewModel
{
}

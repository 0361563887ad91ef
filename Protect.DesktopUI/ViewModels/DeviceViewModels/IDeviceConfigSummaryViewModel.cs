namespace Protect.DesktopUI.ViewModels.DeviceViewModels;

/// <summary>
/// The DIP switch summary panel; its view binds to the implementation.
/// Callers use nothing through this contract beyond the type.
/// </summary>
public interface IDeviceConfigSummaryViewModel
{
}

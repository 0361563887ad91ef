namespace Protect.DesktopUI.ViewModels.DeviceViewModels;

/// <summary>
/// The shot summary, shared by the monitoring tab and the guides.
/// Callers use nothing through this contract beyond the type.
/// </summary>
public interface IShotConfigSummaryViewModel
{
}

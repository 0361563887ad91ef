namespace Protect.DesktopUI.ViewModels.DeviceViewModels.DipSwitchViewModels;

/// <summary>
/// The trigger section of the DIP switch summary.
/// Callers use nothing through this contract beyond the type.
/// </summary>
public interface IDipSwitchTriggerViewModel
{
}

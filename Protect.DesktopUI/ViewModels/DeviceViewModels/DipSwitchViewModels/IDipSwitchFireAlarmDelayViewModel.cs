namespace Protect.DesktopUI.ViewModels.DeviceViewModels.DipSwitchViewModels;

/// <summary>
/// The fire alarm delay section of the DIP switch summary.
/// Callers use nothing through this contract beyond the type.
/// </summary>
public interface IDipSwitchFireAlarmDelayViewModel
{
}

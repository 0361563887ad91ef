namespace Protect.DesktopUI.ViewModels.DeviceViewModels;

/// <summary>
/// One optional shot slot, shared by the PC-mode tab and the PC guide.
/// Callers use nothing through this contract beyond the type.
/// </summary>
public interface IOptionalShotConfigViewModel
{
}

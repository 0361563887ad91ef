namespace Protect.DesktopUI.ViewModels.DeviceViewModels;

/// <summary>
/// The mandatory shot settings, shared by the PC-mode tab and the PC guide.
/// Callers use nothing through this contract beyond the type.
/// </summary>
public interface IMandatoryShotConfigViewModel
{
}

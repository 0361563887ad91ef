namespace Protect.DesktopUI.ViewModels;

/// <summary>
/// The PC-mode configuration tab; its view binds to the implementation's panels.
/// Callers use nothing through this contract beyond the type.
/// </summary>
public interface IConfigurationPcModeViewModel
{
}

namespace Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceConfigurationTabsViewModels;

/// <summary>
/// The configuration profiles tab (save, load, export); its view binds to the implementation.
/// Callers use nothing through this contract beyond the type.
/// </summary>
public interface IConfigurationProfilesTabViewModel
{
}

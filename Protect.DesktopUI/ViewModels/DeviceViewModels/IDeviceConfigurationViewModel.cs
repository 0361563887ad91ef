namespace Protect.DesktopUI.ViewModels.DeviceViewModels;

/// <summary>
/// The device configuration panel of the PC-mode tab; its view binds to the implementation.
/// Callers use nothing through this contract beyond the type.
/// </summary>
public interface IDeviceConfigurationViewModel
{
}

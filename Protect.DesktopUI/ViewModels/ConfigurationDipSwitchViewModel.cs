/*
 * Groups three injected view models (device status, device info and configuration summary) and
 * exposes each unchanged for binding; it holds no logic of its own.
 */
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.DeviceViewModels;

namespace Protect.DesktopUI.ViewModels;

public class ConfigurationDipSwitchViewModel : ViewModelBase, IConfigurationDipSwitchViewModel
{
    public ConfigurationDipSwitchViewModel(
        IDeviceStatusViewModel deviceStatusViewModel,
        IDeviceInfoViewModel deviceInfoViewModel,
        IDeviceConfigSummaryViewModel deviceConfigSummaryViewModel)
    {
        DeviceStatusViewModel = deviceStatusViewModel;
        DeviceInfoViewModel = deviceInfoViewModel;
        DeviceConfigSummaryViewModel = deviceConfigSummaryViewModel;
    }

    public IDeviceStatusViewModel DeviceStatusViewModel { get; }
    public IDeviceInfoViewModel DeviceInfoViewModel { get; }
    public IDeviceConfigSummaryViewModel DeviceConfigSummaryViewModel { get; }
}

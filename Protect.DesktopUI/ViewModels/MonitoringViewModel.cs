/*
 * Receives the monitoring tab's status, info, reading and shot-configuration summary view models
 * through the constructor and exposes each through a get-only property for the view to bind to.
 */
using Protect.DesktopUI.ViewModels.DeviceViewModels;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels;

/// <summary>
/// Groups the four panels of the monitoring tab. It keeps no state of its own.
/// </summary>
public class MonitoringViewModel : ViewModelBase, IMonitoringViewModel
{
    public MonitoringViewModel(IDeviceStatusViewModel deviceStatusViewModel,
                               IDeviceInfoViewModel deviceInfoViewModel,
                               IDeviceReadingViewModel deviceReadingViewModel,
                               IShotConfigSummaryViewModel shotConfigSummaryViewModel)
    {
        // Arguments are stored as given with no null check, and the get-only properties keep these
        // instances for the object's whole lifetime.
        DeviceStatusViewModel = deviceStatusViewModel;
        DeviceInfoViewModel = deviceInfoViewModel;
        DeviceReadingViewModel = deviceReadingViewModel;
        ShotConfigSummaryViewModel = shotConfigSummaryViewModel;
    }

    public IDeviceStatusViewModel DeviceStatusViewModel { get; }

    public IDeviceInfoViewModel DeviceInfoViewModel { get; }

    public IDeviceReadingViewModel DeviceReadingViewModel { get; }

    public IShotConfigSummaryViewModel ShotConfigSummaryViewModel { get; }
}

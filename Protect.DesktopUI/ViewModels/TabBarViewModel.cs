/*
 * Holds the page view models shown in the tab bar, along with the selected tab index. Navigation
 * is by index. GoToMonitoringView and GoToReportsView look up their index in tabBarPageIndexes.
 * UnlockDiagnostics sets the flag that reveals diagnostics and jumps to a fixed index beyond the
 * mapped pages. Device changes and disconnects send the bar back to monitoring. DeviceConnected
 * and PcMode are computed from the selected device on every read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Protect.Architecture.EventArgs;
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.ViewModels.Enums;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels;

public class TabBarViewModel : DeviceEventsViewModelBase, ITabBarViewModel
{
    /// <summary>
    /// Index of the diagnostics tab. It follows the five mapped pages at 0 to 4 and is not in
    /// tabBarPageIndexes.
    /// </summary>
    private const int DiagnosticsTabIndex = 5;
    
    public TabBarViewModel(IMonitoringViewModel monitoringViewModel,
                           IConfigurationPcModeViewModel configurationPcModeViewModel,
                           IConfigurationDipSwitchViewModel configurationDipSwitchViewModel,
                           ILogViewModel logViewModel,
                           IReportsViewModel reportsViewModel,
                           IInstructionsViewModel instructionsViewModel,
                           IDiagnosticsViewModel diagnosticsViewModel,
                           IDeviceViewModel deviceViewModel)
        :base(typeof(TabBarViewModel), deviceViewModel)
    {
        this.deviceViewModel = deviceViewModel;
        MonitoringViewModel = monitoringViewModel;
        ConfigurationPcModeViewModel = configurationPcModeViewModel;
        ConfigurationDipSwitchViewModel = configurationDipSwitchViewModel;
        LogViewModel = logViewModel;
        ReportsViewModel = reportsViewModel;
        InstructionsViewModel = instructionsViewModel;
        DiagnosticsViewModel = diagnosticsViewModel;
        deviceViewModel.DeviceChanged += OnDeviceChanged;
        deviceViewModel.DeviceDisconnected += OnDeviceDisconnected;
    }
    
    private readonly IDeviceViewModel deviceViewModel;
    
    private bool isVisible;
    public bool IsVisible
    {
        get => isVisible;
        set => this.RaiseAndSetIfChanged(ref isVisible, value);
    }
    
    public IMonitoringViewModel MonitoringViewModel { get; }
    
    public IConfigurationPcModeViewModel ConfigurationPcModeViewModel { get; }
    
    public IConfigurationDipSwitchViewModel ConfigurationDipSwitchViewModel { get; }
    
    public ILogViewModel LogViewModel { get; }
    
    public IReportsViewModel ReportsViewModel { get; }
    
    public IInstructionsViewModel InstructionsViewModel { get; }
    
    public IDiagnosticsViewModel DiagnosticsViewModel { get; }

    /// <summary>
    /// Only ever set to true, through UnlockDiagnostics.
    /// </summary>
    private bool diagnosticsUnlocked;
    public bool DiagnosticsUnlocked
    {
        get => diagnosticsUnlocked;
        private set => this.RaiseAndSetIfChanged(ref diagnosticsUnlocked, value);
    }

    /// <summary>
    /// False when no device or no serial number is selected. Otherwise the device view model is
    /// asked whether that serial number is connected.
    /// </summary>
    public bool DeviceConnected
    {
        get
        {
            return deviceViewModel.SelectedDevice?.SerialNumber != null && deviceViewModel.IsConnected(deviceViewModel.SelectedDevice.SerialNumber);
        }
    }

    /// <summary>
    /// After the base handler, switching device always returns to the monitoring tab.
    /// </summary>
    protected override void OnDeviceChanged(object sender, DeviceEventArgs e)
    {
        base.OnDeviceChanged(sender, e);
        GoToMonitoringView();
    }

    protected override void OnDeviceDisconnected(object sender, System.EventArgs e)
    {
        base.OnDeviceDisconnected(sender, e);
        GoToMonitoringView();
    }

    private int selectedTabIndex;
    public int SelectedTabIndex
    {
        get => selectedTabIndex;
        set => this.RaiseAndSetIfChanged(ref selectedTabIndex, value);
    }
    
    /// <summary>
    /// False when no device or no device configuration is selected.
    /// </summary>
    public bool PcMode => deviceViewModel.SelectedDevice?.DeviceConfiguration?.PcMode ?? false;
    
    /// <summary>
    /// SelectedTabIndex is set from these values, so they have to agree with the order of the tabs
    /// bound to it.
    /// </summary>
    private readonly ReadOnlyDictionary<TabBarPages, int>  tabBarPageIndexes = new(
        new Dictionary<TabBarPages, int>
        {
            { TabBarPages.Monitoring, 0 },
            { TabBarPages.Configuration, 1 },
            { TabBarPages.Log, 2 },
            { TabBarPages.Reports, 3 },
            { TabBarPages.Instructions, 4 }
        });

    public void GoToReportsView()
    {
        // Reports is present in the map, so the tab is selected and then its list is reloaded.
        if (tabBarPageIndexes.TryGetValue(TabBarPages.Reports, out var pageIndex))
        {
            SelectedTabIndex = pageIndex;
            ReportsViewModel.Refresh();
        }
    }

    /// <summary>
    /// Diagnostics is unlocked before its index is selected.
    /// </summary>
    public void UnlockDiagnostics()
    {
        DiagnosticsUnlocked = true;
        SelectedTabIndex = DiagnosticsTabIndex;
    }

    public void GoToMonitoringView()
    {
        if (tabBarPageIndexes.TryGetValue(TabBarPages.Monitoring, out var pageIndex))
        {
            SelectedTabIndex = pageIndex;
        }
    }
}

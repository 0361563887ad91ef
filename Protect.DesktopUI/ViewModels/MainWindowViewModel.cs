/*
 * Coordinates the main window's child view models by switching between the dashboard and the
 * installation or service guide. The dashboard is the tab bar, the bottom bar, the side menu
 * toggle and the enabled burger button. The constructor wires every event it reacts to. Start
 * requests from the new-device dialog or the bottom bar hide the dashboard and show a guide. A
 * finished guide, a return-to-dashboard request, a device change or a disconnect all go back
 * through ShowDashboard. Finishing any guide also sends the tab bar to the reports page.
 */
using System;
using Protect.Architecture.EventArgs;
using Protect.DesktopUI.ViewModels.Dialogs;
using Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels;
using Protect.DesktopUI.ViewModels.GuideViewModels.ServiceGuideViewModels;

namespace Protect.DesktopUI.ViewModels;

public class MainWindowViewModel : ViewModelBase
{
    public MainWindowViewModel(IBurgerMenuViewModel burgerMenuViewModel,
                         ISideMenuViewModel sideMenuViewModel,
                         ITabBarViewModel tabBarViewModel,
                         IBottomBarViewModel bottomBarViewModel,
                         IInstallationGuideViewModel installationGuideViewModel,
                         IServiceGuideViewModel serviceGuideViewModel,
                         ISideMenuToggleViewModel sideMenuToggleViewModel,
                         INewDeviceDialogViewModel newDeviceDialogViewModel,
                         IDeviceViewModel deviceViewModel)
    {
        this.deviceViewModel = deviceViewModel;
        BurgerMenuViewModel = burgerMenuViewModel;
        SideMenuViewModel = sideMenuViewModel;
        TabBarViewModel = tabBarViewModel;
        BottomBarViewModel = bottomBarViewModel;
        InstallationGuideViewModel = installationGuideViewModel;
        SideMenuToggleViewModel = sideMenuToggleViewModel;
        ServiceGuideViewModel = serviceGuideViewModel;
        newDeviceDialogViewModel.StartInstallationEvent += OnStartInstallation;
        BottomBarViewModel.StartInstallationEvent += OnStartInstallation;
        BottomBarViewModel.StartServiceEvent += OnStartService;
        BottomBarViewModel.DiagnosticsUnlocked += OnDiagnosticsUnlocked;
        // Initial dashboard state; the side menu's own IsVisible is not set here.
        BottomBarViewModel.IsVisible = true;
        TabBarViewModel.IsVisible = true;
        BurgerMenuViewModel.BurgerMenuButtonEnabled = true;
        // The DIP switch guide, the PC configuration guide and the service guide all share
        // OnGuideComplete, so finishing any of them ends on the reports tab.
        InstallationGuideViewModel.DipConfigurationGuideViewModel.GuideCompleteEvent += OnGuideComplete;
        InstallationGuideViewModel.PcConfigurationGuideViewModel.GuideCompleteEvent += OnGuideComplete;
        InstallationGuideViewModel.GoToDashboardEvent += OnReturnFromInstallationGuide;
        ServiceGuideViewModel.GoToDashboardEvent += OnReturnFromServiceGuide;
        ServiceGuideViewModel.GuideCompleteEvent += OnGuideComplete;
        // A device switch or disconnect while a guide is open closes that guide and restores the
        // dashboard.
        deviceViewModel.DeviceChanged += OnDeviceChanged;
        deviceViewModel.DeviceDisconnected += OnDeviceDisconnected;
    }

    private readonly IDeviceViewModel deviceViewModel;

    private void OnDeviceChanged(object sender, DeviceEventArgs e)
    {
        ToggleVisibilitiesOnConnectionChange();
    }
    
    private void OnDeviceDisconnected(object sender, EventArgs e)
    {
        ToggleVisibilitiesOnConnectionChange();
    }
    
    /// <summary>
    /// Restores the dashboard without reading whether a device is now connected.
    /// </summary>
    private void ToggleVisibilitiesOnConnectionChange()
    {
        ShowDashboard();
    }
    
    public IBurgerMenuViewModel BurgerMenuViewModel { get; }

    public ISideMenuViewModel SideMenuViewModel { get; }

    public ITabBarViewModel TabBarViewModel { get; }

    public IBottomBarViewModel BottomBarViewModel { get; }

    public IInstallationGuideViewModel InstallationGuideViewModel { get; }

    public IServiceGuideViewModel ServiceGuideViewModel { get; }

    public ISideMenuToggleViewModel SideMenuToggleViewModel { get; }

    /// <summary>
    /// Shared by the new-device dialog and the bottom bar. The dashboard parts are hidden before
    /// the guide is shown, so only the guide stays on screen.
    /// </summary>
    private void OnStartInstallation(object sender, EventArgs e)
    {
        HideDashboard();
        InstallationGuideViewModel.Show();
    }
    
    private void OnStartService(object sender, EventArgs e)
    {
        HideDashboard();
        ServiceGuideViewModel.Show();
    }
    
    /// <summary>
    /// The bottom bar reports the unlock, and the tab bar both reveals and selects the diagnostics
    /// tab.
    /// </summary>
    private void OnDiagnosticsUnlocked(object sender, EventArgs e)
    {
        TabBarViewModel.UnlockDiagnostics();
    }

    private void OnReturnFromInstallationGuide(object sender, EventArgs e)
    {
        ShowDashboard();
    }
    
    private void OnReturnFromServiceGuide(object sender, EventArgs e)
    {
        ShowDashboard();
    }

    /// <summary>
    /// The dashboard is restored first so the tab bar is visible again. GoToReportsView then
    /// selects the reports tab and reloads its list.
    /// </summary>
    private void OnGuideComplete(object sender, EventArgs e)
    {
        ShowDashboard();
        TabBarViewModel.GoToReportsView();
    }
    
    /// <summary>
    /// The side menu is hidden as well, but ShowDashboard does not make it visible again; only its
    /// toggle returns.
    /// </summary>
    private void HideDashboard()
    {
        SideMenuViewModel.IsVisible = false;
        TabBarViewModel.IsVisible = false;
        BottomBarViewModel.IsVisible = false;
        BurgerMenuViewModel.BurgerMenuButtonEnabled = false;
        SideMenuToggleViewModel.IsVisible = false;
    }
    
    /// <summary>
    /// Both guides are hidden whichever one was open. The side menu toggle reappears only when the
    /// saved SideMenuVisible setting is true.
    /// </summary>
    private void ShowDashboard()
    {
        InstallationGuideViewModel.Hide();
        ServiceGuideViewModel.Hide();
        TabBarViewModel.IsVisible = true;
        BurgerMenuViewModel.BurgerMenuButtonEnabled = true;
        BottomBarViewModel.IsVisible = true;
        SideMenuToggleViewModel.IsVisible = Settings.Default.SideMenuVisible;
    }
}

/*
 * Backs the top bar's menu button and title, toggling the side menu and opening the configuration
 * profiles dialog for the shared device view model.
 */
using Avalonia.Controls.ApplicationLifetimes;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels;

public class BurgerMenuViewModel : ViewModelBase, IBurgerMenuViewModel
{
    private readonly ISideMenuToggleViewModel sideMenuToggleViewModel;
    private readonly IDeviceViewModel deviceViewModel;
    private bool burgerMenuButtonEnabled;

    public BurgerMenuViewModel(ISideMenuToggleViewModel sideMenuToggleViewModel, IDeviceViewModel deviceViewModel)
    {
        this.sideMenuToggleViewModel = sideMenuToggleViewModel;
        this.deviceViewModel = deviceViewModel;
    }

    public bool BurgerMenuButtonEnabled
    {
        get => burgerMenuButtonEnabled;
        set => this.RaiseAndSetIfChanged(ref burgerMenuButtonEnabled, value);
    }

    public string Title => "PROTECT";

    public void ToggleSideMenuVisibility()
    {
        sideMenuToggleViewModel.IsVisible = !sideMenuToggleViewModel.IsVisible;
        // The new visibility is written to the user settings and saved at once.
        Settings.Default.SideMenuVisible = sideMenuToggleViewModel.IsVisible;
        Settings.Default.Save();
    }

    public async void ToggleConfigProfilesVisibility()
    {
        // The dialog needs the main window as owner, so outside a classic desktop lifetime or
        // before a main window exists nothing opens. The await lasts until the dialog closes.
        switch (Avalonia.Application.Current.ApplicationLifetime)
        {
            case IClassicDesktopStyleApplicationLifetime desktop:
                var main = desktop.MainWindow;
                if (main != null)
                {
                    ConfigProfilesDialog configProfilesDialog = new ConfigProfilesDialog(deviceViewModel);
                    await configProfilesDialog.Show(main);
                }

                break;
        }
    }
}

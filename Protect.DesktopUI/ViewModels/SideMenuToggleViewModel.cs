/*
 * Holds the side menu toggle's state: Toggled tracks whether it is on, and IsVisible starts from
 * the saved SideMenuVisible setting and is later reset by the main window.
 */
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels;

public class SideMenuToggleViewModel : ViewModelBase, ISideMenuToggleViewModel
{
    public SideMenuToggleViewModel()
    {
        IsVisible = Settings.Default.SideMenuVisible;
    }
    
    private bool toggled;
    public bool Toggled
    {
        get => toggled;
        set => this.RaiseAndSetIfChanged(ref toggled, value);
    }
    
    private bool isVisible;
    public bool IsVisible
    {
        get => isVisible;
        set => this.RaiseAndSetIfChanged(ref isVisible, value);
    }
}

/*
 * Views can read Toggled but not set it; only IsVisible is settable.
 */
namespace Protect.DesktopUI.ViewModels;

public interface ISideMenuToggleViewModel
{
    bool Toggled { get; }
    bool IsVisible { get; set; }
}

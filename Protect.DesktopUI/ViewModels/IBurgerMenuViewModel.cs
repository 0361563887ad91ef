/*
 * Contract for a menu that has an enable flag and a profiles-visibility toggle, which
 * BurgerMenuView calls.
 */
namespace Protect.DesktopUI.ViewModels;

public interface IBurgerMenuViewModel
{
    bool BurgerMenuButtonEnabled { get; set; }

    void ToggleConfigProfilesVisibility();
}

/*
 * Tab bar contract with visibility, plus calls that open reports and unlock diagnostics.
 */
namespace Protect.DesktopUI.ViewModels;

public interface ITabBarViewModel
{
    void GoToReportsView();
    void UnlockDiagnostics();

    bool IsVisible { get; set; }
}

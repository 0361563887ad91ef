using System;

namespace Protect.DesktopUI.ViewModels.GuideViewModels;

/// <summary>
/// A guide screen that is shown and hidden, and asks to go back to the dashboard.
/// </summary>
public interface IGuideViewModel
{
    event EventHandler? GoToDashboardEvent;

    void Show();
    void Hide();
}

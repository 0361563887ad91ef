using System;

namespace Protect.DesktopUI.ViewModels.StepperViewModels;

/// <summary>
/// A wizard step: its place and selection in the guide, its buttons and the events a guide moves on.
/// </summary>
public interface IStepperViewModel
{
    bool IsVisible { get; set; }
    bool IsSelected { get; set; }
    int Step { get; set; }

    event EventHandler? GoNextEvent;
    bool GoNextButtonVisible { get; set; }
    bool CanGoNextProperty { get; set; }

    event EventHandler? CompleteEvent;
    bool CompleteButtonVisible { get; set; }

    event EventHandler? GoBackEvent;
    bool CanGoBackProperty { get; set; }
}

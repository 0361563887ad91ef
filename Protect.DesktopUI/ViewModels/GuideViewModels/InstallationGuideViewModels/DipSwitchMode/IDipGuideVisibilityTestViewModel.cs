using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.DipSwitchMode;

/// <summary>
/// The visibility test step of the DIP-switch installation guide; its answer and comment go into the report.
/// </summary>
public interface IDipGuideVisibilityTestViewModel : IStepperViewModel
{
    YesNoOption? TestPerformed { get; }
    string? Comment { get; }

    void Reset();
}

using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode;

/// <summary>
/// The visibility test step of the PC-mode installation guide; its answer and comment go into the report.
/// </summary>
public interface IPcGuideVisibilityTestViewModel : IStepperViewModel
{
    YesNoOption? TestPerformed { get; }
    string? Comment { get; }
}

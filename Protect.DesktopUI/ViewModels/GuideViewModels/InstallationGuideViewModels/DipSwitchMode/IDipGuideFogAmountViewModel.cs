using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.DipSwitchMode;

/// <summary>
/// The fog amount step of the DIP-switch installation guide.
/// </summary>
public interface IDipGuideFogAmountViewModel : IStepperViewModel
{
}

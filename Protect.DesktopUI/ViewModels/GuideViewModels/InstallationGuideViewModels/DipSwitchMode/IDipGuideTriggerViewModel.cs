using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.DipSwitchMode;

/// <summary>
/// The trigger step of the DIP-switch installation guide.
/// </summary>
public interface IDipGuideTriggerViewModel : IStepperViewModel
{
}

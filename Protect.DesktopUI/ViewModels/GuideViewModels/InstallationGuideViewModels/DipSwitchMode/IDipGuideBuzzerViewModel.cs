using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.DipSwitchMode;

/// <summary>
/// The buzzer step of the DIP-switch installation guide.
/// </summary>
public interface IDipGuideBuzzerViewModel : IStepperViewModel
{
}

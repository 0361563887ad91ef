using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.DipSwitchMode;

/// <summary>
/// The fire alarm delay step of the DIP-switch installation guide.
/// </summary>
public interface IDipGuideFireAlarmDelayViewModel : IStepperViewModel
{
}

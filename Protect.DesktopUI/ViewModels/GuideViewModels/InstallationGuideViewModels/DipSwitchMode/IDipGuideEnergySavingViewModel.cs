using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.DipSwitchMode;

/// <summary>
/// The energy saving step of the DIP-switch installation guide.
/// </summary>
public interface IDipGuideEnergySavingViewModel : IStepperViewModel
{
}

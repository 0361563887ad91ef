using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode;

/// <summary>
/// The trigger levels step of the PC-mode installation guide.
/// </summary>
public interface IPcGuideTriggerLevelsViewModel : IStepperViewModel
{
}

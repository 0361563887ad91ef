using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode;

/// <summary>
/// The optional shot step of the PC-mode installation guide.
/// </summary>
public interface IPcGuideOptionalShotViewModel : IStepperViewModel
{
}

using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode;

/// <summary>
/// The energy saving step of the PC-mode installation guide.
/// </summary>
public interface IPcGuideEnergySavingViewModel : IStepperViewModel
{
}

using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode;

/// <summary>
/// The buzzer step of the PC-mode installation guide.
/// </summary>
public interface IPcGuideBuzzerViewModel : IStepperViewModel
{
}

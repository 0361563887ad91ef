using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode;

/// <summary>
/// The internal tamper step of the PC-mode installation guide, reset when the guide starts again.
/// </summary>
public interface IPcGuideInternalTamperViewModel : IStepperViewModel
{
    void Reset();
}

using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode;

/// <summary>
/// The mandatory shot step of the PC-mode installation guide.
/// </summary>
public interface IPcGuideMandatoryShotViewModel : IStepperViewModel
{
}

using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.SharedGuideViewModels;

/// <summary>
/// The battery installation step shared by the guides.
/// </summary>
public interface IInstallBatteryGuideViewModel : IStepperViewModel
{
}

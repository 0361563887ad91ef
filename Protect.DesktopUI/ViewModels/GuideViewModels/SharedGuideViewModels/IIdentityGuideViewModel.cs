using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.SharedGuideViewModels;

/// <summary>
/// The device identity step shared by the guides.
/// </summary>
public interface IIdentityGuideViewModel : IStepperViewModel
{
}

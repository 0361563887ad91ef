using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.SharedGuideViewModels;

/// <summary>
/// The service mode step shared by the guides.
/// </summary>
public interface IServiceModeGuideViewModel : IStepperViewModel
{
}

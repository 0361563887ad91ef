using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.SharedGuideViewModels;

/// <summary>
/// The input test step shared by the guides.
/// </summary>
public interface IInputTestGuideViewModel : IStepperViewModel
{
}

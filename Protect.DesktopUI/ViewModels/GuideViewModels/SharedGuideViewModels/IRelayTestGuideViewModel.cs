using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.SharedGuideViewModels;

/// <summary>
/// The relay test step shared by the guides.
/// </summary>
public interface IRelayTestGuideViewModel : IStepperViewModel
{
}

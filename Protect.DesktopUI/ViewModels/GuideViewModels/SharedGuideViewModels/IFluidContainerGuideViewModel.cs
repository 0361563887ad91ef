using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.SharedGuideViewModels;

/// <summary>
/// The fluid container step shared by the guides.
/// </summary>
public interface IFluidContainerGuideViewModel : IStepperViewModel
{
}

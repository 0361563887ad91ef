using Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceReadingViewModels;
using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.ServiceGuideViewModels;

/// <summary>
/// The fluid step of the service guide: level, leaks and container change.
/// </summary>
public interface IServiceGuideFluidViewModel : IStepperViewModel
{
    IFluidReadingViewModel FluidReadingViewModel { get; }
    YesNoOption? FluidLevelOk { get; }
    string FluidLevelComment { get; }
    YesNoOption? FluidLeakOk { get; }
    string FluidLeakComment { get; }
    YesNoOption? ContainerChanged { get; }
    string ContainerChangedComment { get; }

    void Reset();
}

/*
 * Exposes the battery step of the service guide: a live battery reading panel and whether the
 * battery was changed, with its comment.
 */
using Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceReadingViewModels;
using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.ServiceGuideViewModels;

/// <summary>
/// The battery step of the service guide.
/// </summary>
public interface IServiceGuideBatteryViewModel : IStepperViewModel
{
    IBatteryReadingViewModel BatteryReadingViewModel { get; }
    YesNoOption? BatteryChanged { get; }
    string BatteryChangedComment { get; }

    void Reset();
}

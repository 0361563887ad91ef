using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.ServiceGuideViewModels;

/// <summary>
/// The tamper step of the service guide.
/// </summary>
public interface IServiceGuideTamperViewModel : IStepperViewModel
{
    YesNoOption? TestPerformed { get; }
    string Comment { get; }

    void Reset();
}

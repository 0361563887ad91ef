using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.ServiceGuideViewModels;

/// <summary>
/// The outer inspection step of the service guide.
/// </summary>
public interface IServiceGuideOuterInspectionViewModel : IStepperViewModel
{
    YesNoOption? NozzleBlocked { get; }
    string Comment { get; }

    void Reset();
}

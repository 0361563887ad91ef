using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.ServiceGuideViewModels;

/// <summary>
/// The input test step of the service guide.
/// </summary>
public interface IServiceGuideInputTestViewModel : IStepperViewModel
{
    YesNoOption? TestPerformed { get; }
    string Comment { get; }

    void Reset();
}

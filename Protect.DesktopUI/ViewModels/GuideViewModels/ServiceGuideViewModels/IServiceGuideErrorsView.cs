using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.ServiceGuideViewModels;

/// <summary>
/// The device errors step of the service guide.
/// </summary>
public interface IServiceGuideErrorsView : IStepperViewModel
{
    string Comment { get; }

    void Reset();
}

using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.ServiceGuideViewModels;

/// <summary>
/// The test shot step of the service guide.
/// </summary>
public interface IServiceGuideTestShotViewModel : IStepperViewModel
{
    bool TestPerformed { get; }
    string Comment { get; }

    void Reset();
}

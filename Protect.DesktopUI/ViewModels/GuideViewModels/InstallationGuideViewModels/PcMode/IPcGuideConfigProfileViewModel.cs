using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode;

/// <summary>
/// The step that applies a saved configuration profile; ImportSavedConfigs reloads the saved ones.
/// </summary>
public interface IPcGuideConfigProfileViewModel : IStepperViewModel
{
    void ImportSavedConfigs();
}

using Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.DipSwitchMode;
using Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels;

/// <summary>
/// The installation guide, holding its PC-mode and DIP-switch configuration guides.
/// </summary>
public interface IInstallationGuideViewModel : IGuideViewModel
{
    IPcConfigurationGuideViewModel PcConfigurationGuideViewModel { get; }
    IDipConfigurationGuideViewModel DipConfigurationGuideViewModel { get; }
}

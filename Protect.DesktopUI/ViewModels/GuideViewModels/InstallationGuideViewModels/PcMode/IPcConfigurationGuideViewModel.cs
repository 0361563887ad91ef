using System;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode;

/// <summary>
/// The PC-mode installation guide, which raises GuideCompleteEvent once its report is written.
/// </summary>
public interface IPcConfigurationGuideViewModel
{
    event EventHandler GuideCompleteEvent;
}

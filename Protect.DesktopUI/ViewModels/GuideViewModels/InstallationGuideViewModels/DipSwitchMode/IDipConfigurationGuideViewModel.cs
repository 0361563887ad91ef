using System;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.DipSwitchMode;

/// <summary>
/// The DIP-switch installation guide, which raises GuideCompleteEvent once its report is written.
/// </summary>
public interface IDipConfigurationGuideViewModel
{
    event EventHandler GuideCompleteEvent;
}

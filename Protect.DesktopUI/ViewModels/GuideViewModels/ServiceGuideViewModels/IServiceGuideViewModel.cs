using System;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.ServiceGuideViewModels;

/// <summary>
/// The service guide, which raises GuideCompleteEvent once its report is written.
/// </summary>
public interface IServiceGuideViewModel : IGuideViewModel
{
    event EventHandler GuideCompleteEvent;
}

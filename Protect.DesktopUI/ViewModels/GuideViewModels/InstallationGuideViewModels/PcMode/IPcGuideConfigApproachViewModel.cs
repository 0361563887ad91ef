using System;
using Protect.DesktopUI.ViewModels.CustomEventArgs;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode;

/// <summary>
/// The step where the manual or the profile configuration approach is chosen.
/// </summary>
public interface IPcGuideConfigApproachViewModel : IStepperViewModel
{
    event EventHandler<ConfigApproachEventArgs> ApproachChosen;
}

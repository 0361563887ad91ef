/*
 * Guide step that changes nothing itself: ChooseApproach only raises ApproachChosen with the
 * chosen ConfigApproach, and with no subscriber the call has no effect.
 */
using System;
using Protect.DesktopUI.ViewModels.CustomEventArgs;
using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode
{
  public class PcGuideConfigApproachViewModel : StepperViewModel, IPcGuideConfigApproachViewModel
  {
    public event EventHandler<ConfigApproachEventArgs> ApproachChosen;

    public void ChooseApproach(ConfigApproach approach)
    {
      ApproachChosen?.Invoke(this, new ConfigApproachEventArgs(approach));
    }
  }
}

/*
 * Guide step that only exposes the shot configuration summary view model for its view to bind to.
 */
using Protect.DesktopUI.ViewModels.DeviceViewModels;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.SharedGuideViewModels
{
    public class InputTestGuideViewModel : StepperViewModel, IInputTestGuideViewModel
    {
        public InputTestGuideViewModel(IShotConfigSummaryViewModel shotConfigSummaryViewModel)
        {
            ShotConfigSummaryViewModel = shotConfigSummaryViewModel;
        }

        public IShotConfigSummaryViewModel ShotConfigSummaryViewModel { get; }
    }
}

/*
 * Declares a view model for the buzzer DIP switch that has no state or behavior beyond what
 * ViewModelBase supplies.
 */
namespace Protect.DesktopUI.ViewModels.DeviceViewModels.DipSwitchViewModels
{
    public class DipSwitchBuzzerViewModel : ViewModelBase, IDipSwitchBuzzerViewModel
    {
        public DipSwitchBuzzerViewModel()
        {
        }
    }
}

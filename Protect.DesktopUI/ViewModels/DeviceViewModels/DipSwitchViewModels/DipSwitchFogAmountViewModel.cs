/*
 * Exposes a fog amount table view model for the fog amount DIP switch. The table is injected
 * through the constructor and held read-only, so a view can bind to it through this view model.
 */
using Protect.DesktopUI.ViewModels.Components;

namespace Protect.DesktopUI.ViewModels.DeviceViewModels.DipSwitchViewModels
{
    public class DipSwitchFogAmountViewModel : ViewModelBase, IDipSwitchFogAmountViewModel
    {
        public DipSwitchFogAmountViewModel(IFogAmountTableViewModel fogAmountTableViewModel)
        {
            FogAmountTableViewModel = fogAmountTableViewModel;
        }

        public IFogAmountTableViewModel FogAmountTableViewModel { get; }
    }
}

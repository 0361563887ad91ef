/*
 * Contract that holds the selected DipSwitchView, which is settable and may be null.
 */
using Protect.DesktopUI.ViewModels.Enums;

namespace Protect.DesktopUI.ViewModels.DeviceViewModels.DipSwitchViewModels;

public interface IDipSwitchOverviewViewModel
{
    DipSwitchView? DipSwitchView { get; set; }
}

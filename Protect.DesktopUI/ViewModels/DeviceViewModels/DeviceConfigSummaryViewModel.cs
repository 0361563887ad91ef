/*
 * Gathers six injected DIP switch view models so one summary view can bind to them all, and
 * controls which DIP switch section the shared overview model shows. The constructor stores each
 * child model and then selects the energy saving section. After that, ViewChanged is the only path
 * in this class that changes the selection.
 */
using Protect.DesktopUI.ViewModels.DeviceViewModels.DipSwitchViewModels;
using Protect.DesktopUI.ViewModels.Enums;

namespace Protect.DesktopUI.ViewModels.DeviceViewModels;

public class DeviceConfigSummaryViewModel : ViewModelBase, IDeviceConfigSummaryViewModel
{
    public DeviceConfigSummaryViewModel(IDipSwitchOverviewViewModel dipSwitchOverviewViewModel,
        IDipSwitchEnergySavingViewModel dipSwitchEnergySavingViewModel, IDipSwitchFogAmountViewModel dipSwitchFogAmountViewModel,
        IDipSwitchTriggerViewModel dipSwitchTriggerViewModel, IDipSwitchFireAlarmDelayViewModel dipSwitchFireAlarmDelayViewModel,
        IDipSwitchBuzzerViewModel dipSwitchBuzzerViewModel)
    {
        DipSwitchOverviewViewModel = dipSwitchOverviewViewModel;
        DipSwitchEnergySavingViewModel = dipSwitchEnergySavingViewModel;
        DipSwitchFogAmountViewModel = dipSwitchFogAmountViewModel;
        DipSwitchTriggerViewModel = dipSwitchTriggerViewModel;
        DipSwitchFireAlarmDelayViewModel = dipSwitchFireAlarmDelayViewModel;
        DipSwitchBuzzerViewModel = dipSwitchBuzzerViewModel;
        // This runs after the assignments because it writes through the stored overview property,
        // so the overview starts with a section selected even before any ViewChanged call.
        DipSwitchOverviewViewModel.DipSwitchView = DipSwitchView.EnergySaving;
    }

    public IDipSwitchOverviewViewModel DipSwitchOverviewViewModel { get; }
    public IDipSwitchEnergySavingViewModel DipSwitchEnergySavingViewModel { get; }
    public IDipSwitchFogAmountViewModel DipSwitchFogAmountViewModel { get; }
    public IDipSwitchTriggerViewModel DipSwitchTriggerViewModel { get; }
    public IDipSwitchFireAlarmDelayViewModel DipSwitchFireAlarmDelayViewModel { get; }
    public IDipSwitchBuzzerViewModel DipSwitchBuzzerViewModel { get; }

    /// <summary>
    /// The argument is passed straight through. A null value is written to the overview unchanged,
    /// with no check here.
    /// </summary>
    public void ViewChanged(DipSwitchView? dipSwitchView)
    {
        DipSwitchOverviewViewModel.DipSwitchView = dipSwitchView;
    }
}

/*
 * Fixed three-row table linking DIP switches 5, 6 and 7 to the primary, secondary and aux trigger
 * inputs. The labels are read from the localizer once, when the view model is built, and stored as
 * plain strings. The aux label is upper-cased.
 */
using System.Collections.ObjectModel;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.Templates;

namespace Protect.DesktopUI.ViewModels.DeviceViewModels.DipSwitchViewModels
{
    public class DipSwitchTriggerViewModel : ViewModelBase, IDipSwitchTriggerViewModel
    {
        public ObservableCollection<DipSwitchTriggerDataGridTemplate> TriggerDataGridItems { get; } = new()
        {
            new DipSwitchTriggerDataGridTemplate { Dip = "5", Input = Localizer.Instance["Primary"] },
            new DipSwitchTriggerDataGridTemplate { Dip = "6", Input = Localizer.Instance["Secondary"] },
            new DipSwitchTriggerDataGridTemplate { Dip = "7", Input = Localizer.Instance["Aux"].ToUpperInvariant() },
        };
    }
}

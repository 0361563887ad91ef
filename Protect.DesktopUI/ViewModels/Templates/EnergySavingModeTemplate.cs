/*
 * Turns one energy-saving mode into display text: a localized word for None or unmatched values,
 * or a wattage read from the currently selected device for the two reduced modes.
 */
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.Localization;

namespace Protect.DesktopUI.ViewModels.Templates;

public class EnergySavingModeTemplate : ViewModelBase
{
    private readonly IDeviceViewModel deviceViewModel;
    
    public EnergySavingModeTemplate(EnergySavingMode energySavingMode, IDeviceViewModel deviceViewModel)
    {
        this.deviceViewModel = deviceViewModel;
        EnergySavingMode = energySavingMode;
    }

    /// <summary>
    /// Standby and Deep show the selected device's power. With no device the text is just "W".
    /// </summary>
    public string Text
    {
        get
        {
            // Text is computed on every read, so it follows whichever device is selected at that
            // moment; Low uses LowEnergyModePower, Lowest uses LowestEnergyModePower.
            return EnergySavingMode switch
            {
                EnergySavingMode.None => Localizer.Instance["None"],
                EnergySavingMode.Low => $"{deviceViewModel.SelectedDevice?.LowEnergyModePower}W",
                EnergySavingMode.Lowest => $"{deviceViewModel.SelectedDevice?.LowestEnergyModePower}W",
                _ => Localizer.Instance["Unknown"]
            };
        }
    }

    public EnergySavingMode EnergySavingMode { get; }
}

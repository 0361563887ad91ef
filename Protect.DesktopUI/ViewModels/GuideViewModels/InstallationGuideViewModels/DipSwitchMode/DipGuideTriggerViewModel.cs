/*
 * Backs the DIP-switch trigger step of the guide. It shows a fixed three-row table pairing
 * switches 5, 6 and 7 with the primary, secondary and aux inputs, plus a description for each
 * switch read from the selected device's configuration. It subscribes to the device view model's
 * change and update events and re-raises all its properties on either, so the computed switch
 * states follow whichever device is current.
 */
using System.Collections.ObjectModel;
using Protect.Architecture.Models;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.Templates;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.DipSwitchMode;

public class DipGuideTriggerViewModel : StepperViewModel, IDipGuideTriggerViewModel
{
    private readonly IDeviceViewModel deviceViewModel;

    /// <summary>
    /// Built once at construction with the localized text available at that moment; device events
    /// do not rebuild it.
    /// </summary>
    public ObservableCollection<DipSwitchTriggerDataGridTemplate> TriggerDataGridItems { get; } = new()
    {
        new() { Dip = "5", Input = Localizer.Instance["Primary"] },
        new() { Dip = "6", Input = Localizer.Instance["Secondary"] },
        new() { Dip = "7", Input = Localizer.Instance["Aux"].ToUpperInvariant()}
    };

    public DipGuideTriggerViewModel(
        IDeviceViewModel deviceViewModel)
    {
        this.deviceViewModel = deviceViewModel;

        deviceViewModel.DeviceChanged += OnDeviceChanged;
        deviceViewModel.DeviceUpdated += OnDeviceUpdated;
    }

    private void OnDeviceUpdated(object? sender, Architecture.EventArgs.DeviceEventArgs e)
    {
        this.RaiseAllProperties(GetType());
    }

    private void OnDeviceChanged(object? sender, Architecture.EventArgs.DeviceEventArgs e)
    {
        this.RaiseAllProperties(GetType());
    }

    public bool? Switch5 => deviceViewModel.SelectedDevice?.DeviceConfiguration?.DipSwitch5;
    public bool? Switch6 => deviceViewModel.SelectedDevice?.DeviceConfiguration?.DipSwitch6;
    public bool? Switch7 => deviceViewModel.SelectedDevice?.DeviceConfiguration?.DipSwitch7;
    /// <summary>
    /// Null when no device or configuration is present; otherwise "12 V" when switch 5 is on and
    /// the localized open-circuit text when it is off.
    /// </summary>
    public string? PrimaryTriggerDescription => Switch5 != null ? Switch5.Value ? "12 V" : Localizer.Instance["OpenCircuit"] : null;
    public string? SecondaryTriggerDescription => Switch6 != null ? Switch6.Value ? "12 V" : Localizer.Instance["OpenCircuit"] : null;
    public string? AuxTriggerDescription => Switch7 != null ? Switch7.Value ? "12 V" : Localizer.Instance["OpenCircuit"] : null;
}

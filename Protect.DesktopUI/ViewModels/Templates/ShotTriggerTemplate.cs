/*
 * One row of the trigger-input status display for a fixed TriggerType. It shows that input's
 * configured functionality, whether it is triggered, and when it last changed. Nothing is stored
 * but the input and the device view model; every getter reads deviceViewModel.SelectedDevice
 * afresh. So a row reflects whichever device is currently selected.
 */
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Localization;

namespace Protect.DesktopUI.ViewModels.Templates
{
    public class ShotTriggerTemplate : DeviceEventsViewModelBase
    {
        private readonly TriggerType input;
        private readonly IDeviceViewModel deviceViewModel;

        public ShotTriggerTemplate(IDeviceViewModel deviceViewModel, TriggerType input) : base(typeof(ShotTriggerTemplate), deviceViewModel)
        {
            this.deviceViewModel = deviceViewModel;
            this.input = input;
        }

        public string InputText => input.Translate();

        public string? Configuration
        {
            get
            {
                // With no selected device, no functionality set, or a TriggerType outside the six
                // listed, this is null.
                return input switch
                {
                    TriggerType.Disable => deviceViewModel.SelectedDevice?.InputDisableFunctionality?.Translate(),
                    TriggerType.Primary => deviceViewModel.SelectedDevice?.InputPrimaryFunctionality?.Translate(),
                    TriggerType.Secondary => deviceViewModel.SelectedDevice?.InputSecondaryFunctionality?.Translate(),
                    TriggerType.Fire => deviceViewModel.SelectedDevice?.InputFireFunctionality?.Translate(),
                    TriggerType.Tamper => deviceViewModel.SelectedDevice?.InputTamperFunctionality?.Translate(),
                    TriggerType.Aux => deviceViewModel.SelectedDevice?.InputAuxFunctionality?.Translate(),
                    _ => null
                };
            }
        }

        public bool Triggered
        {
            get
            {
                // The arms yield bool?, so ?? false turns a missing device into not triggered.
                return (input switch
                {
                    TriggerType.Disable => deviceViewModel.SelectedDevice?.DisarmTriggered,
                    TriggerType.Primary => deviceViewModel.SelectedDevice?.PrimaryTriggered,
                    TriggerType.Secondary => deviceViewModel.SelectedDevice?.SecondaryTriggered,
                    TriggerType.Fire => deviceViewModel.SelectedDevice?.FireTriggered,
                    TriggerType.Tamper => deviceViewModel.SelectedDevice?.TamperTriggered,
                    TriggerType.Aux => deviceViewModel.SelectedDevice?.AuxTriggered,
                    _ => false
                }) ?? false;
            }
        }

        /// <summary>
        /// Null rather than a "no" text, so the cell stays empty when not triggered.
        /// </summary>
        public string? TriggeredText => Triggered ? Localizer.Instance["Yes"] : null;

        public string? TriggerChanged
        {
            get
            {
                // "T" is the current culture's long time pattern, so only the time of day is
                // shown, not the date.
                return input switch
                {
                    TriggerType.Disable => deviceViewModel.SelectedDevice?.DisarmTriggeredTimeStamp?.ToString("T"),
                    TriggerType.Primary => deviceViewModel.SelectedDevice?.PrimaryTriggeredTimeStamp?.ToString("T"),
                    TriggerType.Secondary => deviceViewModel.SelectedDevice?.SecondaryTriggeredTimeStamp?.ToString("T"),
                    TriggerType.Fire => deviceViewModel.SelectedDevice?.FireTriggeredTimeStamp?.ToString("T"),
                    TriggerType.Tamper => deviceViewModel.SelectedDevice?.TamperTriggeredTimeStamp?.ToString("T"),
                    TriggerType.Aux => deviceViewModel.SelectedDevice?.AuxTriggeredTimeStamp?.ToString("T"),
                    _ => null
                };
            }
        }
    }
}

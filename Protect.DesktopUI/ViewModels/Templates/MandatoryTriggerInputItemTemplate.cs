/*
 * One row in a list of mandatory-shot trigger inputs. The owner fills TriggerInputsSourceCache
 * with the choices and passes deleteSelf to remove the row from its list. When the selection
 * changes or the row is deleted, the row rebuilds the selected device's mandatory-shot trigger
 * list and sends it through deviceViewModel.UpdateDevice as a MandatoryShotCommand. The current
 * selection is the key that says which trigger number to replace or drop.
 */
using DialogHost = DialogHostAvalonia;
using DynamicData;
using DynamicData.Aggregation;
using DynamicData.Binding;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.Dialogs;
using Protect.Infrastructure.Commands;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;

namespace Protect.DesktopUI.ViewModels.Templates
{
    public class MandatoryTriggerInputItemTemplate : ViewModelBase
    {
        private readonly Action<MandatoryTriggerInputItemTemplate> deleteSelf;
        private readonly IDeviceViewModel deviceViewModel;
        private TriggerInputTemplate selectedTriggerInput;
        private readonly IDefaultInformationDialogViewModel CannotRemoveOnlyTriggerDialog;

        /// <summary>
        /// Keyed by trigger number, so adding a second template with the same number replaces the
        /// first rather than duplicating it.
        /// </summary>
        public SourceCache<TriggerInputTemplate, int> TriggerInputsSourceCache { get; } = new(x => x.TriggerInput);
        private readonly ReadOnlyObservableCollection<TriggerInputTemplate> triggerInputs;

        public MandatoryTriggerInputItemTemplate(Action<MandatoryTriggerInputItemTemplate> deleteSelf, IDeviceViewModel deviceViewModel, TriggerInputTemplate selectedTriggerInput)
        {
            this.deleteSelf = deleteSelf;
            this.deviceViewModel = deviceViewModel;

            //Set initial hidden object until data can be binded to the combobox
            this.selectedTriggerInput = selectedTriggerInput;

            // Keeps TriggerInputs sorted ascending by number as the cache changes; the
            // subscription is held for as long as the cache lives.
            TriggerInputsSourceCache.Connect()
                .Sort(SortExpressionComparer<TriggerInputTemplate>.Ascending(t => t.TriggerInput))
                .Bind(out triggerInputs)
                .Subscribe();

            CannotRemoveOnlyTriggerDialog = new DefaultInformationDialogViewModel(
                Localizer.Instance["CannotRemoveOnlyTriggerDialogText"],
                Localizer.Instance["CannotRemoveOnlyTriggerDialogTitle"]
            );
        }

        public ReadOnlyObservableCollection<TriggerInputTemplate> TriggerInputs => triggerInputs;

        public TriggerInputTemplate SelectedTriggerInput
        {
            get => selectedTriggerInput;
            set
            {
                // A null value, as when the combobox clears, skips the device update but is still
                // stored below.
                if (value != null)
                {
                    var triggers = deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.TriggerInputs;

                    if (triggers != null)
                    {
                        // Example: device triggers [0, 2], this row holds 2, user picks 3: remove
                        // 2 gives [0], add 3 gives [0, 3], which is sent. If the device has no
                        // trigger list, no command is sent but the selection is still stored.
                        var triggersList = triggers.ToList();

                        //Will be null when new template is first added
                        if (selectedTriggerInput?.TriggerInput is not null)
                        {
                            triggersList.Remove(selectedTriggerInput.TriggerInput);
                        }

                        triggersList.Add(value.TriggerInput);

                        UpdateMandatoryShot(triggersList);
                    }
                }

                // Stored only after the command, so selectedTriggerInput above still names the old
                // number to remove.
                this.RaiseAndSetIfChanged(ref selectedTriggerInput, value);
            }
        }

        public void DeleteTrigger()
        {
            // Blocks deleting the device's last trigger, but only when this row holds that
            // trigger; a row whose number is not in the device list is deleted even when the count
            // is 1.
            if (deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.TriggerInputs.Count == 1
                && selectedTriggerInput != null
                && deviceViewModel.SelectedDevice.DeviceConfiguration.MandatoryShotConfiguration.TriggerInputs.Contains(selectedTriggerInput.TriggerInput))
            {
                // limit number of triggers to 1 minimum.
                DialogHost.DialogHost.Show(CannotRemoveOnlyTriggerDialog);
                return;
            }

            // The row leaves the owner's list before the device is updated.
            deleteSelf.Invoke(this);

            var triggers = deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.TriggerInputs;

            if (triggers != null)
            {
                // Drops every occurrence of this row's number, e.g. [1, 4] with this row on 4
                // becomes [1]; with no selection, the int-to-null comparison is always true and
                // the list is resent unchanged.
                var triggersList = triggers.Where(x => x != selectedTriggerInput?.TriggerInput).ToList();
                UpdateMandatoryShot(triggersList);
            }
        }

        private void UpdateMandatoryShot(List<int> triggers)
        {
            if (deviceViewModel.SelectedDevice != null && triggers != null)
            {
                // Needs a mandatory shot configuration: shotType!.Value throws
                // InvalidOperationException when it is null. The other settings are passed on as
                // read, so only the trigger list changes.
                var shotType = deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.ShotType;
                var shotDelay = deviceViewModel.SelectedDevice.DeviceConfiguration?.ShotDelay;
                var volumeToCover = deviceViewModel.SelectedDevice.DeviceConfiguration?.MandatoryShotConfiguration?.VolumeToCover;
                var pulseDuration = deviceViewModel.SelectedDevice.DeviceConfiguration?.MandatoryShotConfiguration?.PulseDuration;
                var visibility = deviceViewModel.SelectedDevice.DeviceConfiguration?.MandatoryShotConfiguration?.Visibility;

                deviceViewModel.UpdateDevice(new MandatoryShotCommand(deviceViewModel.SelectedDevice.SerialNumber, shotType!.Value, triggers,
                    visibility, shotDelay, volumeToCover, pulseDuration));
            }
        }
    }
}

/*
 * Edits one optional shot slot in the selected device's configuration and sends each change to the
 * device. ShotConfigNumber picks the slot by 1-based position, and Config looks it up again on
 * every access, so it always follows the currently selected device. Changes to the enabled state,
 * shot type, trigger input or volume are written into that config object, and UpdateOptionalShot
 * then turns them into an OptionalShotCommand passed to deviceViewModel.UpdateDevice. On each
 * device change or update, the selected trigger input is synced before the trigger list is pruned
 * and refilled from AvailableTriggers. The trigger list is a sorted, read-only view over a keyed
 * cache.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Concurrency;
using DynamicData;
using DynamicData.Binding;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.Templates;
using Protect.Infrastructure.Commands;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels.DeviceViewModels
{
    public class OptionalShotConfigViewModel : DeviceEventsViewModelBase, IOptionalShotConfigViewModel
    {
        /// <summary>
        /// Floor for the slider maximum, so VolumeSliderMax never reports less than 40.
        /// </summary>
        private const int VolumeSliderMinimum = 40;

        /// <summary>
        /// The cache is keyed by trigger input number, so AddOrUpdate with a number already present
        /// replaces that entry and does not add a second one.
        /// </summary>
        private readonly SourceCache<TriggerInputTemplate, int> triggerInputsSourceCache =
            new SourceCache<TriggerInputTemplate, int>(x => x.TriggerInput);

        private readonly ReadOnlyObservableCollection<TriggerInputTemplate> triggerInputs;
        private readonly IDeviceViewModel deviceViewModel;
        private TriggerInputTemplate selectedTriggerInput;

        public ObservableCollection<ShotTypeComboboxTemplate> ShotTypes { get; } =
            new ObservableCollection<ShotTypeComboboxTemplate>();

        public OptionalShotConfigViewModel(IDeviceViewModel deviceViewModel) : base(
            typeof(OptionalShotConfigViewModel), deviceViewModel)
        {
            this.deviceViewModel = deviceViewModel;

            // Standard, Turbo and Inactive cannot be picked here. Inactive is set only through
            // ConfigEnabled.
            foreach (var shotType in Enum.GetValues<ShotType>().Where(x =>
                         x != ShotType.Standard &&
                         x != ShotType.Turbo &&
                         x != ShotType.Inactive))
                ShotTypes.Add(new ShotTypeComboboxTemplate(shotType.Translate(), shotType));

            // Sorts templates ascending by input number and binds them into triggerInputs; inputs
            // 3, 1, 2 are shown as 1, 2, 3.
            triggerInputsSourceCache.Connect()
                .Sort(SortExpressionComparer<TriggerInputTemplate>.Ascending(t => t.TriggerInput))
                .Bind(out triggerInputs)
                .Subscribe();

            // Must run in the constructor so that VolumeToCoverTickString follows
            // VolumeToCoverTick from the start.
            InitializePropertyChangedSpies();
        }

        public OptionalShotConfiguration Config
        {
            get
            {
                // Returns null when there is no device, configuration or slot list, when
                // ShotConfigNumber is below 1, or when it is past the end of the list. For
                // example, ShotConfigNumber 2 reads the element at index 1.
                var shots = deviceViewModel.SelectedDevice?.DeviceConfiguration?.OptionalShotConfigurations;
                return shots == null || ShotConfigNumber < 1
                    ? null
                    : shots.ElementAtOrDefault(ShotConfigNumber - 1);
            }
        }

        public string Title => $"{Localizer.Instance["OptionalShot"]} {ShotConfigNumber}";

        /// <summary>
        /// Setting this raises no change notification, so properties derived from Config are not
        /// refreshed by it.
        /// </summary>
        public int ShotConfigNumber { get; set; }

        public bool ConfigEnabled
        {
            // A slot counts as enabled for any shot type except Inactive. With no config it reads
            // false.
            get => Config is { ShotType: not ShotType.Inactive };
            set
            {
                // Both the slot and a selected device are needed; otherwise the toggle is ignored
                // and nothing is sent.
                var config = Config;
                if (config == null || deviceViewModel.SelectedDevice == null)
                    return;

                // Turning the slot on always starts it as Panic.
                var newShotType = value ? ShotType.Panic : ShotType.Inactive;
                config.ShotType = newShotType;

                // Only the on-screen selection is cleared. The null branch of SelectedTriggerInput
                // writes nothing into the config, so config.TriggerInput keeps its value.
                SelectedTriggerInput = null;

                // Resets the volume to 10. VolumeSliderMax is at least 40, so the clamp leaves it
                // at 10.
                config.VolumeToCover = ClampVolumeToCover(10);

                // Sends a single command carrying the new shot type, the current trigger input and
                // the reset volume.
                UpdateOptionalShot();

                this.RaisePropertyChanged(nameof(ConfigEnabled));
                // SelectedShotType is derived from config.ShotType, so it must be raised as well.
                this.RaisePropertyChanged(nameof(SelectedShotType));
            }
        }

        /// <summary>
        /// True only when a configuration exists and its energy saving mode is unset or None.
        /// </summary>
        public bool CanActivateOptionalShot =>
            deviceViewModel.SelectedDevice?.DeviceConfiguration != null &&
            (!deviceViewModel.SelectedDevice.DeviceConfiguration.EnergySavingMode.HasValue ||
             deviceViewModel.SelectedDevice.DeviceConfiguration.EnergySavingMode.Value == EnergySavingMode.None);

        public ShotTypeComboboxTemplate SelectedShotType
        {
            get
            {
                // Standard and Turbo are left out of ShotTypes by the constructor, so their
                // lookups return null. Inactive and a missing config fall through to null too,
                // which leaves the combobox empty.
                switch (Config?.ShotType)
                {
                    case ShotType.Standard:
                        return ShotTypes.FirstOrDefault(x => x.ShotType == ShotType.Standard);
                    case ShotType.Turbo:
                        return ShotTypes.FirstOrDefault(x => x.ShotType == ShotType.Turbo);
                    case ShotType.Panic:
                        return ShotTypes.FirstOrDefault(x => x.ShotType == ShotType.Panic);
                    case ShotType.Warning:
                        return ShotTypes.FirstOrDefault(x => x.ShotType == ShotType.Warning);
                    default:
                        return null;
                }
            }
            set
            {
                // A null value, such as a cleared combobox selection, leaves the config unchanged
                // and sends nothing.
                if (deviceViewModel.SelectedDevice?.DeviceConfiguration == null ||
                    value == null)
                    return;

                var config = Config;
                if (config == null)
                    return;

                config.ShotType = value.ShotType;

                // The volume value itself does not change here, but raising this makes the view
                // read it again, and through the spy it also refreshes VolumeToCoverTickString.
                this.RaisePropertyChanged(nameof(VolumeToCoverTick));

                UpdateOptionalShot();
            }
        }

        public ReadOnlyObservableCollection<TriggerInputTemplate> TriggerInputs => triggerInputs;

        public TriggerInputTemplate SelectedTriggerInput
        {
            get => selectedTriggerInput;
            set
            {
                // A null value only clears the field. A non-null value is written to the config
                // and sent only when the device has a serial number and the slot exists. The field
                // is set in every case.
                if (value != null)
                {
                    var config = Config;
                    if (deviceViewModel.SelectedDevice?.SerialNumber != null && config != null)
                    {
                        config.TriggerInput = value.TriggerInput;

                        UpdateOptionalShot();
                    }
                }

                this.RaiseAndSetIfChanged(ref selectedTriggerInput, value);
            }
        }

        public int? VolumeToCoverTick
        {
            get
            {
                // Falls back to 10 when there is no configuration or no slot. Otherwise it returns
                // the stored value, which may itself be null.
                return deviceViewModel.SelectedDevice?.DeviceConfiguration != null
                    ? Config != null
                        ? Config.VolumeToCover
                        : 10
                    : 10;
            }
            set
            {
                // Null input from the slider is ignored.
                if (!value.HasValue)
                    return;

                var device = deviceViewModel.SelectedDevice;
                if (device?.DeviceConfiguration is not
                    { OptionalShotConfigurations: not null })
                    return;

                var config = Config;
                if (config == null)
                    return;

                // A value above the maximum is capped; for example, 55 with a maximum of 40
                // becomes 40. If the capped value equals the stored one, nothing is raised or
                // sent.
                var newValue = ClampVolumeToCover(value);
                if (config.VolumeToCover == newValue)
                    return;

                config.VolumeToCover = newValue;
                this.RaisePropertyChanged(nameof(VolumeToCoverTick));

                UpdateOptionalShot();
            }
        }

        public string VolumeToCoverTickString => $"{VolumeToCoverTick} M3";

        public int? VolumeSliderMax
        {
            get
            {
                // For example, a VolumeToCoverMax of null or 25 gives 40, and 60 gives 60.
                return deviceViewModel.SelectedDevice?.DeviceConfiguration != null
                    ? Config != null
                        ? Math.Max(Config.VolumeToCoverMax ?? VolumeSliderMinimum, VolumeSliderMinimum)
                        : VolumeSliderMinimum
                    : VolumeSliderMinimum;
            }
            set
            {
                if (!value.HasValue)
                    return;

                var device = deviceViewModel.SelectedDevice;
                if (device?.DeviceConfiguration is not
                        { OptionalShotConfigurations: not null })
                    return;

                var config = Config;
                if (config == null)
                    return;

                // The new maximum is floored at 40 and stored. No command is sent, and the current
                // volume is not clamped again here.
                config.VolumeToCoverMax = Math.Max(value.Value, VolumeSliderMinimum);

                this.RaisePropertyChanged(nameof(VolumeSliderMax));
            }
        }

        private void InitializePropertyChangedSpies()
        {
            // Passing true emits the current value on subscription, so the string is raised once
            // right away and again on every change.
            this.WhenPropertyChanged(model => model.VolumeToCoverTick, true)
                .Subscribe(_ => this.RaisePropertyChanged(nameof(VolumeToCoverTickString)));
        }


        private void UpdateOptionalShot()
        {
            var optionalShotConfig = Config;
            if (deviceViewModel.SelectedDevice == null || optionalShotConfig == null)
                return;

            var shotType = optionalShotConfig.ShotType;
            var triggerInput = optionalShotConfig.TriggerInput;
            // The volume is clamped again before sending. A stored 70 with a maximum of 60 sends
            // 60, while the config keeps 70.
            var volumeToCover = ClampVolumeToCover(optionalShotConfig.VolumeToCover);

            // ShotIndex comes from the slot itself and tells the device which optional shot the
            // command is for.
            deviceViewModel.UpdateDevice(new OptionalShotCommand(
                deviceViewModel.SelectedDevice?.SerialNumber,
                shotType,
                triggerInput,
                volumeToCover,
                optionalShotConfig.ShotIndex));
        }

        /// <summary>
        /// A null volume passes through as null; otherwise the result is the smaller of the value
        /// and VolumeSliderMax.
        /// </summary>
        private int? ClampVolumeToCover(int? volumeToCover)
        {
            return volumeToCover == null
                ? null
                : Math.Min(volumeToCover.Value, VolumeSliderMax ?? VolumeSliderMinimum);
        }

        /// <summary>
        /// Make sure the selected input is in the template list.
        /// Missing inputs are always added.
        /// </summary>
        private void SyncSelectedTriggerInput()
        {
            var triggerInput = Config?.TriggerInput;

            if (!triggerInput.HasValue)
            {
                // A slot without an input shows none, so the removal pass may drop an old one.
                this.RaiseAndSetIfChanged(ref selectedTriggerInput, null, nameof(SelectedTriggerInput));
                return;
            }

            // Looks up the template by input number. When the number is not in the list yet, a new
            // template is added to the cache and selected, so the combobox can show it.
            var trigger = TriggerInputs.FirstOrDefault(x => x.TriggerInput == Config.TriggerInput);

            if (trigger == null)
            {
                var newTrigger = new TriggerInputTemplate(Config.TriggerInput.Value);
                triggerInputsSourceCache.AddOrUpdate(newTrigger);
                this.RaiseAndSetIfChanged(ref selectedTriggerInput, newTrigger, nameof(SelectedTriggerInput));
            }
            else
            {
                this.RaiseAndSetIfChanged(ref selectedTriggerInput, trigger, nameof(SelectedTriggerInput));
            }
        }

        /// <summary>
        /// With no AvailableTriggers the list is left exactly as it is.
        /// </summary>
        private void SyncAvailableTriggerInputs()
        {
            var availableTriggers = Config?.AvailableTriggers;
            if (availableTriggers == null)
                return;

            // Removal runs before adding, and it never removes the selected template, even when
            // that template is not among the available inputs.
            RemoveNonAvailableTriggers(availableTriggers);
            AddAvailableTriggers(availableTriggers);
        }

        private void RemoveNonAvailableTriggers(System.Collections.Generic.ICollection<int> availableTriggers)
        {
            var removableTriggers = new System.Collections.Generic.List<TriggerInputTemplate>();
            // Removals are collected first because changing the cache updates the bound
            // TriggerInputs while it is being enumerated.
            foreach (var triggerInputTemplate in TriggerInputs)
            {
                if (SelectedTriggerInput != triggerInputTemplate && availableTriggers.All(x => x != triggerInputTemplate.TriggerInput))
                    removableTriggers.Add(triggerInputTemplate);
            }

            foreach (var trigger in removableTriggers)
                triggerInputsSourceCache.Remove(trigger);
        }

        private void AddAvailableTriggers(System.Collections.Generic.IEnumerable<int> availableTriggers)
        {
            foreach (var availableTrigger in availableTriggers)
            {
                // Only numbers not already in the list are added, so repeated updates do not
                // create duplicates.
                if (TriggerInputs.All(x => x.TriggerInput != availableTrigger))
                    triggerInputsSourceCache.AddOrUpdate(new TriggerInputTemplate(availableTrigger));
            }
        }

        protected override void OnDeviceChanged(object sender, Protect.Architecture.EventArgs.DeviceEventArgs e)
        {
            // The selection is synced first so that its template is in the list and protected
            // before the removal pass runs.
            SyncSelectedTriggerInput();
            SyncAvailableTriggerInputs();
            base.OnDeviceChanged(sender, e);
        }

        protected override void OnDeviceUpdated(object sender, Protect.Architecture.EventArgs.DeviceEventArgs e)
        {
            // Same order as OnDeviceChanged: sync the selection, then the list, then run the base
            // handling.
            SyncSelectedTriggerInput();
            SyncAvailableTriggerInputs();
            base.OnDeviceUpdated(sender, e);
        }
    }
}

/*
 * View model that shows and edits the selected device's mandatory shot settings: shot type, volume
 * to cover, visibility, maintain-fog pulse duration and a list of trigger input selector rows.
 * Most setters write straight into the device's MandatoryShotConfiguration and then call
 * UpdateMandatoryShot, which builds one MandatoryShotCommand from the whole current configuration
 * and passes it to the device view model. When the device changes or is updated, the selector rows
 * are matched to the device's TriggerInputs, each row's choices are matched to AvailableTriggers,
 * and the add-trigger flag is recomputed, in that order. Reactive subscriptions turn changes of
 * the tick properties into change notifications for their display strings.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Collections.Generic;
using Protect.Architecture.Configuration;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.Architecture.EventArgs;
using Protect.DesktopUI.Extensions;
using Protect.Infrastructure.Commands;
using Protect.DesktopUI.ViewModels.Templates;
using Protect.DesktopUI.Utility.Helpers;
using Protect.DesktopUI.Localization;
using ReactiveUI;
using DynamicData;
using DynamicData.Binding;
using Avalonia.Metadata;

namespace Protect.DesktopUI.ViewModels.DeviceViewModels;

public class MandatoryShotConfigViewModel: DeviceEventsViewModelBase, IMandatoryShotConfigViewModel
{
    /// <summary>
    /// Floor for the volume slider's maximum, and the fallback when the device reports no maximum.
    /// </summary>
    private const int VolumeSliderMinimum = 40;
    private readonly IDeviceViewModel deviceViewModel;
    private readonly IDomainSettings domainSettings;

    public ObservableCollection<ShotTypeComboboxTemplate> ShotTypes { get; } = new();
    public ObservableCollection<MandatoryTriggerInputItemTemplate> TriggerInputItems { get; } = new();

    public MandatoryShotConfigViewModel(
        IDeviceViewModel deviceViewModel, IDomainSettings domainSettings) : base(typeof(MandatoryShotConfigViewModel), deviceViewModel)
    {
        this.deviceViewModel = deviceViewModel;
        this.domainSettings = domainSettings;
        
        // Only Standard and Turbo are offered, so the getter yields null for Panic or Warning and
        // the combobox shows no selection.
        foreach (var shotType in Enum.GetValues<ShotType>().Where(x => x == ShotType.Standard || x == ShotType.Turbo))
        {
            ShotTypes.Add(new ShotTypeComboboxTemplate(shotType.Translate(), shotType));
        }
        
        // TriggerInputItemsVisible is computed from the collection, so every add or remove must
        // raise it for the view to re-read it.
        TriggerInputItems.CollectionChanged += (_, _) => this.RaisePropertyChanged(nameof(TriggerInputItemsVisible));
        
        InitializePropertyChangedSpies();
    }

    protected override void OnDeviceChanged(object sender, DeviceEventArgs e)
    {
        // Rows are created from the device first, so that SyncAvailableTriggerInputs also fills
        // the choice lists of newly created rows; the add flag is computed after both.
        SyncTriggerInputItems();
        SyncAvailableTriggerInputs();
        
        CheckCanAddTriggerInput();
        base.OnDeviceChanged(sender, e);
    }

    /// <summary>
    /// Same sequence as a device change, so an updated configuration reshapes the rows the same
    /// way.
    /// </summary>
    protected override void OnDeviceUpdated(object sender, DeviceEventArgs e)
    {
        SyncTriggerInputItems();
        SyncAvailableTriggerInputs();

        CheckCanAddTriggerInput();
        base.OnDeviceUpdated(sender, e);
    }

    private void InitializePropertyChangedSpies()
    {
        // These fire when the properties below raise their own notifications, which their setters
        // do only after an actual change.
        this.WhenPropertyChanged(model => model.VisibilityTick)
            .Subscribe(_ => this.RaisePropertyChanged(nameof(VisibilityTickString)));
        
        this.WhenPropertyChanged(model => model.MaintainFogTick)
            .Subscribe(_ =>
            {
                this.RaisePropertyChanged(nameof(MaintainFogTickString));
                // MaintainFogEnabled is derived from the tick (non-zero means enabled), so it must
                // be refreshed with it.
                this.RaisePropertyChanged(nameof(MaintainFogEnabled));
            });
        
        this.WhenPropertyChanged(model => model.VolumeToCoverTick)
            .Subscribe(_ => this.RaisePropertyChanged(nameof(VolumeToCoverTickString)));
    }
    
    public MandatoryShotConfiguration? Config => deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration;
    
    public ShotTypeComboboxTemplate? SelectedShotType
    {
        // Maps the stored shot type to the matching combobox entry; a missing configuration gives
        // null.
        get => Config?.ShotType switch
        {
            ShotType.Standard => ShotTypes.FirstOrDefault(x => x.ShotType == ShotType.Standard),
            ShotType.Turbo => ShotTypes.FirstOrDefault(x => x.ShotType == ShotType.Turbo),
            ShotType.Panic => ShotTypes.FirstOrDefault(x => x.ShotType == ShotType.Panic),
            ShotType.Warning => ShotTypes.FirstOrDefault(x => x.ShotType == ShotType.Warning),
            _ => null
        };
        set
        {
            // A null selection, as when the combobox is cleared, is ignored rather than written to
            // the device.
            if (value == null || deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration == null)
                return;

            deviceViewModel.SelectedDevice.DeviceConfiguration.MandatoryShotConfiguration.ShotType = value.ShotType;
            // The volume value is not changed here; the notification only makes the view read it
            // again.
            this.RaisePropertyChanged(nameof(VolumeToCoverTick));
            // Sends the full configuration, not just the shot type.
            UpdateMandatoryShot();
        }
    }
    
    public int? VolumeToCoverTick
    {
        get => deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.VolumeToCover;
        set
        {
            if (value == null) return;
            if (deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration == null) return;
            
            // Clamping happens before the equality check, so dragging past the maximum repeatedly
            // stores and sends the capped value only once. Example: value 120 with a maximum of 80
            // stores 80.
            var ticks = ClampVolumeToCover(value);
            if (deviceViewModel.SelectedDevice.DeviceConfiguration.MandatoryShotConfiguration.VolumeToCover == ticks) return;
           
            deviceViewModel.SelectedDevice.DeviceConfiguration.MandatoryShotConfiguration.VolumeToCover = ticks;
            this.RaisePropertyChanged(nameof(VolumeToCoverTick));
            UpdateMandatoryShot();
        }
    }

    public string VolumeToCoverTickString => $"{VolumeToCoverTick} M3";

    public int? VolumeSliderMax
    {
        // Never below 40. A device maximum of 30 gives 40; no device or no maximum gives 40; 90
        // stays 90. Because of this floor the getter never returns null.
        get => Math.Max(deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.VolumeToCoverMax ?? VolumeSliderMinimum, VolumeSliderMinimum);
        set
        {
            if (value == null) return;
            if (deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration == null) return;
            
            // The new maximum is only stored on the configuration; no command is sent to the
            // device here.
            deviceViewModel.SelectedDevice.DeviceConfiguration.MandatoryShotConfiguration.VolumeToCoverMax = Math.Max(value.Value, VolumeSliderMinimum);
            this.RaisePropertyChanged(nameof(VolumeSliderMax));
        }
    }

    public int? VisibilityTick
    {
        get => deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.Visibility;
        set
        {
            if (value == null) return;
            if (deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration == null) return;
            if (deviceViewModel.SelectedDevice.DeviceConfiguration.MandatoryShotConfiguration.Visibility == value) return;
            
            deviceViewModel.SelectedDevice.DeviceConfiguration.MandatoryShotConfiguration.Visibility = value;
            this.RaisePropertyChanged(nameof(VisibilityTick));
            UpdateMandatoryShot();
        }
    }
    
    /// <summary>
    /// Visibility is stored in hundredths: 250 shows as "2.5 M", and a null value shows as "0 M".
    /// </summary>
    public string VisibilityTickString => $"{VisibilityTick.GetValueOrDefault() / 100.0} M";
    
    public bool FeatureToggleMaintainFog => FeatureToggleHelper.FeatureToggleFirmware(deviceViewModel.SelectedDevice?.FirmwareVersion, 1, 13, 0);

    public int? MaintainFogTick
    {
        get => deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.PulseDuration;
        set
        {
            if (value == null) return;
            if (deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration == null) return;
            
            if (deviceViewModel.SelectedDevice.DeviceConfiguration.MandatoryShotConfiguration.PulseDuration == value) return;
            
            deviceViewModel.SelectedDevice.DeviceConfiguration.MandatoryShotConfiguration.PulseDuration = value;
            this.RaisePropertyChanged(nameof(MaintainFogTick));
            UpdateMandatoryShot();
        }
    }
    
    /// <summary>
    /// Shows the raw pulse duration with a minute suffix; a null value leaves only " MIN".
    /// </summary>
    public string MaintainFogTickString => $"{MaintainFogTick} MIN";
    
    public bool MaintainFogEnabled
    {
        get => MaintainFogTick != 0;
        set
        {
            // Turning the feature on when it is off or unset writes the domain default through the
            // MaintainFogTick setter, which sends the command. Turning it on when it is already
            // non-zero changes nothing.
            if (value && (MaintainFogTick == null || MaintainFogTick == 0))
            {
                MaintainFogTick = domainSettings.DefaultMaintainFog;
                return;
            }
            
            if(!value)
            {
                // Disabling is stored as a pulse duration of 0, again through the setter, so it is
                // sent to the device.
                MaintainFogTick = 0;
            }
        }
    }
    
    public bool TriggerInputItemsVisible => TriggerInputItems.Any();

    /// <summary>
    /// The "+" is placed into the localized text's format placeholder.
    /// </summary>
    public string AddTriggerText => string.Format(Localizer.Instance["AddTriggerInput"], "+");

    private bool CanAddTriggerInputProperty { get; set; }
    
    /// <summary>
    /// DependsOn makes Avalonia re-run this can-execute check whenever CanAddTriggerInputProperty
    /// raises a change; the parameter is not used.
    /// </summary>
    [DependsOn(nameof(CanAddTriggerInputProperty))]
    public bool CanAddTriggerInput(object parameter)
    {
        return CanAddTriggerInputProperty;
    }
    
    public void AddTriggerInput()
    {
        // The new row starts with no selection, and SyncAvailableTriggerInputs then fills its
        // choices. Nothing is sent to the device until a trigger is chosen in the row.
        var triggerInputItemTemplate = new MandatoryTriggerInputItemTemplate(RemoveTriggerInputSelector, deviceViewModel, null);
        
        TriggerInputItems.Add(triggerInputItemTemplate);
        
        SyncAvailableTriggerInputs();
        CheckCanAddTriggerInput();
    }

    /// <summary>
    /// Passed to every row as its remove callback. It only drops the row from the UI and sends no
    /// command from here.
    /// </summary>
    private void RemoveTriggerInputSelector(MandatoryTriggerInputItemTemplate itemTemplate)
    {
        TriggerInputItems.Remove(itemTemplate);
        
        CheckCanAddTriggerInput();
    }

    private void UpdateMandatoryShot()
    {
        if (deviceViewModel.SelectedDevice == null) return;

        var shotType = deviceViewModel.SelectedDevice.DeviceConfiguration?.MandatoryShotConfiguration?.ShotType;
        // The trigger inputs are copied into a new list for the command; if they are absent, an
        // empty list is sent.
        var triggerInputs = deviceViewModel.SelectedDevice.DeviceConfiguration?.MandatoryShotConfiguration?.TriggerInputs.ToList() ?? new List<int>();
        var triggerDelay = deviceViewModel.SelectedDevice.DeviceConfiguration?.ShotDelay;
        // Clamped again so the command never carries more than the current slider maximum.
        var ticks = ClampVolumeToCover(deviceViewModel.SelectedDevice.DeviceConfiguration?.MandatoryShotConfiguration?.VolumeToCover);
        var pulseDuration = deviceViewModel.SelectedDevice.DeviceConfiguration?.MandatoryShotConfiguration?.PulseDuration;
        var visibility = deviceViewModel.SelectedDevice.DeviceConfiguration?.MandatoryShotConfiguration?.Visibility;

        deviceViewModel.UpdateDevice(new MandatoryShotCommand(
            deviceViewModel.SelectedDevice.SerialNumber, shotType.GetValueOrDefault(), triggerInputs, visibility, triggerDelay, ticks, pulseDuration));
    }

    /// <summary>
    /// Clamps volumeToCover ticks to the max volume allowed by device (VolumeToCoverMax).
    /// </summary>
    /// <returns>The clamped value</returns>
    private int? ClampVolumeToCover(int? volumeToCover) => 
        volumeToCover == null ? null : Math.Min(volumeToCover.Value, VolumeSliderMax ?? VolumeSliderMinimum);

    private void SyncTriggerInputItems()
    {
        var triggerInputs = deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.TriggerInputs;
        if (triggerInputs == null) return;
        
        // Remove the selectors that have trigger inputs not in the device
        var notMatchingConfig = TriggerInputItems.Where(x => x.SelectedTriggerInput != null && 
                                                    triggerInputs.All(y => y != x.SelectedTriggerInput?.TriggerInput)).ToList();
        foreach (var triggerInput in notMatchingConfig)
        {
            TriggerInputItems.Remove(triggerInput);
        }

        // If there is a config in the device that is not in the UI, add it
        foreach (var triggerInput in triggerInputs)
        {
            // Device inputs that already have a row are skipped, so repeated syncs do not create
            // duplicates.
            if (TriggerInputItems.FirstOrDefault(x => x.SelectedTriggerInput?.TriggerInput == triggerInput) != null) continue;
            
            // Add the selector with the trigger input
            var selectedTrigger = new TriggerInputTemplate(triggerInput);
            var triggerInputItemTemplate = new MandatoryTriggerInputItemTemplate(RemoveTriggerInputSelector, deviceViewModel, selectedTrigger);

            // The row's choice cache is seeded with its own trigger, so the selection is in the
            // list before the available triggers are merged in.
            triggerInputItemTemplate.TriggerInputsSourceCache.AddOrUpdate(selectedTrigger);
            
            TriggerInputItems.Add(triggerInputItemTemplate);
        }
    }

    private void SyncAvailableTriggerInputs()
    {
        var availableTriggerInputs = deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.AvailableTriggers;
        // Without an available set, the rows' choice lists are left as they are.
        if (availableTriggerInputs == null) return;
        
        foreach (var triggerInputItem in TriggerInputItems)
        {
            RemoveNonAvailableTriggers(triggerInputItem, availableTriggerInputs);
            AddAvailableTriggers(availableTriggerInputs, triggerInputItem);
        }
    }

    private static void RemoveNonAvailableTriggers(MandatoryTriggerInputItemTemplate triggerInputItem, ICollection<int> availableTriggers)
    {
        var toRemove = new List<TriggerInputTemplate>();
        
        foreach (var triggerInputItemTrigger in triggerInputItem.TriggerInputs)
        {
            // A choice is kept if it is the row's current selection, even when no longer
            // available, or if it is still available. Every other choice is marked for removal.
            if (triggerInputItem.SelectedTriggerInput == triggerInputItemTrigger ||
                !availableTriggers.All(x => x != triggerInputItemTrigger.TriggerInput)) continue;
            
            toRemove.Add(triggerInputItemTrigger);
        }
        
        // Removal runs after the loop, so the enumeration over TriggerInputs finishes before the
        // cache changes.
        foreach (var templateToRemove in toRemove)
        {
            triggerInputItem.TriggerInputsSourceCache.Remove(templateToRemove);
        }
    }

    private static void AddAvailableTriggers(HashSet<int> availableTriggers, MandatoryTriggerInputItemTemplate triggerInputItem)
    {
        foreach (var availableTrigger in availableTriggers)
        {
            // Only triggers not already listed are added, so calling this again adds nothing
            // twice.
            if (triggerInputItem.TriggerInputs.All(x => x.TriggerInput != availableTrigger))
            {
                triggerInputItem.TriggerInputsSourceCache
                    .AddOrUpdate(new TriggerInputTemplate(availableTrigger));
            }
        }
    }

    private void CheckCanAddTriggerInput()
    {
        // True when the device reports at least one available trigger; a missing device or
        // configuration counts as zero. The number of rows already present is not considered.
        CanAddTriggerInputProperty = (deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.AvailableTriggers.Count ?? 0) > 0;
        // This raise is what makes the DependsOn binding on CanAddTriggerInput re-query.
        this.RaisePropertyChanged(nameof(CanAddTriggerInputProperty));
    }
}

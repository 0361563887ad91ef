/*
 * Guide step for fire alarm handling on the selected device: the shot delay, blocking the shot on
 * a fire alarm, and whether the fire trigger input is already taken. ShotDelay is written into the
 * configuration and also resent as a whole MandatoryShotCommand built from the current mandatory
 * shot settings. The block flag goes through FireAlarmBlockShotCommand. Moving on is blocked while
 * an active optional shot uses the fire input, unless the user chooses to ignore it. Reset clears
 * that choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DynamicData.Binding;
using Protect.Architecture.Configuration;
using Protect.Architecture.EventArgs;
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.Interfaces;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using Protect.Infrastructure.Commands;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode
{
  public class PcGuideFireAlarmViewModel : StepperViewModel, IPcGuideFireAlarmViewModel, IResetModel
  {
    private readonly IDeviceViewModel deviceViewModel;
    private readonly IDomainSettings domainSettings;
    private bool ignoreFireAlarmInputOccupied;

    public PcGuideFireAlarmViewModel(IDeviceViewModel deviceViewModel, IDomainSettings domainSettings)
    {
      this.deviceViewModel = deviceViewModel;
      this.domainSettings = domainSettings;

      deviceViewModel.DeviceChanged += OnDeviceChanged;
      deviceViewModel.DeviceUpdated += OnDeviceUpdated;

      InitializePropertyChangedSpies();
    }

    private void InitializePropertyChangedSpies()
    {
      // ShotDelayText is computed, so it is raised again whenever ShotDelay reports a change.
      this.WhenPropertyChanged(model => model.ShotDelay)
        .Subscribe(_ => this.RaisePropertyChanged(nameof(ShotDelayText)));
    }

    public bool? FireAlarmInputOccupied
    {
      get { return deviceViewModel.SelectedDevice?.DeviceConfiguration?.OptionalShotConfigurations.Any(x => x.ShotType != ShotType.Inactive && x.TriggerInput == (int)TriggerType.Fire); }
    }

    public bool ShotDelayEnabled
    {
      // A null delay, meaning no configuration, also reads as enabled, because null != 0 is true.
      get => ShotDelay != 0;

      set
      {
        // Enabling from 0 or null sets the domain default, and disabling sets 0. Any other case
        // leaves the delay unchanged, and without a mandatory shot configuration the ShotDelay
        // setter ignores both.
        if (value && (ShotDelay is null || ShotDelay == 0))
        {
          ShotDelay = domainSettings.DefaultFireAlarmDelay;
        }
        else if (value is false && (ShotDelay != 0))
        {
          ShotDelay = 0;
        }
      }
    }

    public int? ShotDelay
    {
      get { return deviceViewModel.SelectedDevice?.DeviceConfiguration?.ShotDelay; }
      set
      {
        if (deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration is null || value is null)
        {
          return;
        }

        // The delay is stored locally before the command is built, so the getter shows it at once.
        // The same value is passed in the command.
        deviceViewModel.SelectedDevice.DeviceConfiguration.ShotDelay = value;
        this.RaisePropertyChanged(nameof(ShotDelay));

        var shotType = deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.ShotType;

        // Trigger inputs are copied into a new list, and an empty list is used when there are
        // none.
        var triggerInputs = new List<int>(deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.TriggerInputs.ToList() ?? new List<int>());

        var shotDelay = value;
        var volumeToCover = deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.VolumeToCover;
        var pulseDuration = deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.PulseDuration;
        var visibility = deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.Visibility;

        // The mandatory shot configuration checked above holds the shot type.
        deviceViewModel.UpdateDevice(new MandatoryShotCommand(deviceViewModel.SelectedDevice.SerialNumber, shotType.Value, triggerInputs, visibility, shotDelay, volumeToCover, pulseDuration));
      }
    }

    /// <summary>
    /// A delay of 5 gives "5", a space and the upper-cased localized seconds abbreviation.
    /// </summary>
    public string ShotDelayText => $"{ShotDelay} {Localizer.Instance["SecondsShort"].ToUpperInvariant()}";

    public bool? BlockShotOnFireAlarm
    {
      get { return deviceViewModel.SelectedDevice?.DeviceConfiguration?.BlockShotOnFireAlarm; }
      set
      {
        if (deviceViewModel.SelectedDevice?.DeviceConfiguration is null || value is null)
        {
          return;
        }

        // Only the flag is sent; the getter reflects it once the device reports back.
        deviceViewModel.UpdateDevice(new FireAlarmBlockShotCommand(deviceViewModel.SelectedDevice.SerialNumber, value.Value));
      }
    }

    public bool IgnoreFireAlarmInputOccupied
    {
      get => ignoreFireAlarmInputOccupied;
      set
      {
        this.RaiseAndSetIfChanged(ref ignoreFireAlarmInputOccupied, value);
        CheckCanContinue();
      }
    }

    private void OnDeviceChanged(object? sender, DeviceEventArgs e)
    {
      CheckCanContinue();
      this.RaiseAllProperties(GetType());
    }

    private void OnDeviceUpdated(object? sender, DeviceEventArgs e)
    {
      CheckCanContinue();
      this.RaiseAllProperties(GetType());
    }

    private void CheckCanContinue()
    {
      // A free input allows moving on, and so does an occupied input with the ignore flag set. A
      // missing configuration blocks it.
      if (FireAlarmInputOccupied.HasValue && FireAlarmInputOccupied.Value is false)
      {
        CanGoNextProperty = true;
      }
      else if (FireAlarmInputOccupied.HasValue && FireAlarmInputOccupied.Value && IgnoreFireAlarmInputOccupied)
      {
        CanGoNextProperty = true;
      }
      else
      {
        CanGoNextProperty = false;
      }
    }

    public void Reset()
    {
      // The setter re-checks CanGoNextProperty before all properties are raised.
      IgnoreFireAlarmInputOccupied = false;
      this.RaiseAllProperties(GetType());
    }
  }
}

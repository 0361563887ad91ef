/*
 * Drives the energy saving step. One EnergySavingModeTemplate is built per EnergySavingMode value,
 * and the selected template is derived from the device configuration on every read instead of
 * being stored. Choosing a mode sends an EnergyModeCommand, and the UI refreshes when
 * DeviceChanged or DeviceUpdated arrives. Any mode other than None is refused while an optional
 * shot has the Panic or Warning type. The on/off switch and the heat-up text are both computed
 * from the current mode.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Protect.Architecture.EventArgs;
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using Protect.DesktopUI.ViewModels.Templates;
using Protect.Infrastructure.Commands;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode
{
  public class PcGuideEnergySavingViewModel : StepperViewModel, IPcGuideEnergySavingViewModel
  {
    private readonly IDeviceViewModel deviceViewModel;
    public ObservableCollection<EnergySavingModeTemplate> EnergySavingModes { get; } = new();

    public PcGuideEnergySavingViewModel(IDeviceViewModel deviceViewModel)
    {
      this.deviceViewModel = deviceViewModel;

      foreach (var energySavingMode in Enum.GetValues<EnergySavingMode>())
      {
        EnergySavingModes.Add(new EnergySavingModeTemplate(energySavingMode, deviceViewModel));
      }

      deviceViewModel.DeviceChanged += OnDeviceChanged;
      deviceViewModel.DeviceUpdated += OnDeviceUpdated;
    }

    public EnergySavingModeTemplate? SelectedEnergySavingMode
    {
      get
      {
        // A missing configuration or an unmatched mode yields null.
        return deviceViewModel.SelectedDevice?.DeviceConfiguration?.EnergySavingMode switch
        {
          EnergySavingMode.None => EnergySavingModes.FirstOrDefault(x => x.EnergySavingMode == EnergySavingMode.None),
          EnergySavingMode.Low => EnergySavingModes.FirstOrDefault(x => x.EnergySavingMode == EnergySavingMode.Low),
          EnergySavingMode.Lowest => EnergySavingModes.FirstOrDefault(x => x.EnergySavingMode == EnergySavingMode.Lowest),
          _ => null
        };
      }
      set
      {
        if (deviceViewModel.SelectedDevice?.DeviceConfiguration is null || value is null)
        {
          return;
        }

        // None is always accepted, so energy saving can still be turned off while Panic or Warning
        // shots exist.
        if (value.EnergySavingMode != EnergySavingMode.None && CanActivateEnergySavingMode is false)
        {
          return;
        }

        deviceViewModel.UpdateDevice(new EnergyModeCommand(deviceViewModel.SelectedDevice.SerialNumber, value.EnergySavingMode));
      }
    }

    public bool CanActivateEnergySavingMode
    {
      get
      {
        if (deviceViewModel.SelectedDevice?.DeviceConfiguration is null)
        {
          return false;
        }

        // True only when no optional shot is of type Panic or Warning. It is false when there is
        // no configuration.
        return deviceViewModel.SelectedDevice.DeviceConfiguration.OptionalShotConfigurations.Any(x => x.ShotType is ShotType.Panic or ShotType.Warning) is false;
      }
    }

    public bool EnergySavingModeEnabled
    {
      get
      {
        return SelectedEnergySavingMode?.EnergySavingMode is not EnergySavingMode.None;
      }
      set
      {
        // Because && binds tighter than ||, a null current mode also takes the first branch, but
        // the setter then ignores it for lack of a configuration. Switching on from None picks
        // Low, and switching off picks None. Switching on while Low or Lowest is active changes
        // nothing.
        if (value && SelectedEnergySavingMode?.EnergySavingMode is EnergySavingMode.None || SelectedEnergySavingMode?.EnergySavingMode is null)
        {
          SelectedEnergySavingMode = EnergySavingModes.FirstOrDefault(x => x.EnergySavingMode == EnergySavingMode.Low);
        }
        else if (value is false)
        {
          SelectedEnergySavingMode = EnergySavingModes.FirstOrDefault(x => x.EnergySavingMode == EnergySavingMode.None);
        }

        this.RaisePropertyChanged(nameof(EnergySavingModeEnabled));
      }
    }

    public string HeatupTime
    {
      get
      {
        // Low and Lowest show the device's heat-up minutes with a localized unit. None or no
        // selection gives an empty string.
        return SelectedEnergySavingMode?.EnergySavingMode switch
        {
          EnergySavingMode.None => string.Empty,
          EnergySavingMode.Low => $"{deviceViewModel.SelectedDevice?.LowEnergyModeHeatupTime} {Localizer.Instance["MinutesHeatupTime"]}",
          EnergySavingMode.Lowest => $"{deviceViewModel.SelectedDevice?.LowestEnergyModeHeatupTime} {Localizer.Instance["MinutesHeatupTime"]}",
          null => string.Empty
        };
      }
    }

    private void OnDeviceChanged(object? sender, DeviceEventArgs e)
    {
      this.RaiseAllProperties(GetType());
      this.RaisePropertyChanged(nameof(CanActivateEnergySavingMode));
    }

    private void OnDeviceUpdated(object? sender, DeviceEventArgs e)
    {
      this.RaiseAllProperties(GetType());
      this.RaisePropertyChanged(nameof(CanActivateEnergySavingMode));
    }
  }
}

/*
 * Guide step for the external tamper input. TamperToggle reads the selected device's
 * ExternalTamper flag and writes it with a TamperCommand. Moving on is blocked while an active
 * optional shot uses the tamper trigger input, unless the user sets IgnoreTamperIsOccupied.
 * CheckCanContinue re-checks this after every device event and every change of that flag, and
 * Reset clears the flag.
 */
using System.Linq;
using Protect.Architecture.EventArgs;
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.ViewModels.Interfaces;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using Protect.Infrastructure.Commands;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode
{
  public class PcGuideExternalTamperViewModel : StepperViewModel, IPcGuideExternalTamperViewModel, IResetModel
  {
    private readonly IDeviceViewModel deviceViewModel;

    private bool ignoreTamperIsOccupied;

    public PcGuideExternalTamperViewModel(IDeviceViewModel deviceViewModel)
    {
      this.deviceViewModel = deviceViewModel;

      deviceViewModel.DeviceChanged += OnDeviceChanged;
      deviceViewModel.DeviceUpdated += OnDeviceUpdated;
    }

    public bool? TamperToggle
    {
      get { return deviceViewModel.SelectedDevice?.DeviceConfiguration?.ExternalTamper; }
      set
      {
        if (value.HasValue && deviceViewModel.SelectedDevice is not null)
        {
          deviceViewModel.UpdateDevice(new TamperCommand(deviceViewModel.SelectedDevice.SerialNumber, value.Value));
        }
      }
    }

    public bool? TamperInputOccupied
    {
      // Null when there is no configuration. An Inactive shot wired to the tamper input does not
      // count as occupying it.
      get { return deviceViewModel.SelectedDevice?.DeviceConfiguration?.OptionalShotConfigurations.Any(x => x.ShotType != ShotType.Inactive && x.TriggerInput == (int)TriggerType.Tamper); }
    }

    public bool IgnoreTamperIsOccupied
    {
      get => ignoreTamperIsOccupied;
      set
      {
        this.RaiseAndSetIfChanged(ref ignoreTamperIsOccupied, value);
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
      // Null occupancy, meaning no configuration, falls to the last branch and blocks the next
      // step.
      if (TamperInputOccupied.HasValue && TamperInputOccupied.Value is false)
      {
        CanGoNextProperty = true;
      }
      else if (TamperInputOccupied.HasValue && TamperInputOccupied.Value && IgnoreTamperIsOccupied)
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
      // Going through the property also re-checks CanGoNextProperty.
      IgnoreTamperIsOccupied = false;
      this.RaiseAllProperties(GetType());
    }
  }
}

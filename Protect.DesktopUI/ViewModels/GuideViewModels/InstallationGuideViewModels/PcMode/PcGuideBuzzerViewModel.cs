/*
 * Exposes the selected device's buzzer setting as a nullable toggle for a guide step. Reads come
 * straight from the device view model's current configuration. Writes go out as a BuzzerCommand
 * through UpdateDevice, and the view sees the new value only after DeviceChanged or DeviceUpdated
 * fires and every property is raised again.
 */
using Protect.Architecture.EventArgs;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using Protect.Infrastructure.Commands;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode
{
  public class PcGuideBuzzerViewModel : StepperViewModel, IPcGuideBuzzerViewModel
  {
    private readonly IDeviceViewModel deviceViewModel;

    public PcGuideBuzzerViewModel(IDeviceViewModel deviceViewModel)
    {
      this.deviceViewModel = deviceViewModel;

      deviceViewModel.DeviceChanged += OnDeviceChanged;
      deviceViewModel.DeviceUpdated += OnDeviceUpdated;
    }

    public bool? BuzzerToggle
    {
      get { return deviceViewModel.SelectedDevice?.DeviceConfiguration?.Buzzer; }
      set
      {
        // A null value or a missing device sends nothing, so the getter keeps showing the old
        // state.
        if (value.HasValue && deviceViewModel.SelectedDevice is not null)
        {
          deviceViewModel.UpdateDevice(new BuzzerCommand(deviceViewModel.SelectedDevice.SerialNumber, value.Value));
        }
      }
    }

    private void OnDeviceChanged(object? sender, DeviceEventArgs e)
    {
      this.RaiseAllProperties(GetType());
    }

    private void OnDeviceUpdated(object? sender, DeviceEventArgs e)
    {
      this.RaiseAllProperties(GetType());
    }
  }
}

/*
 * Exposes the serial number, firmware version text and model name of the device currently selected
 * in the shared device view model, and forwards firmware-update checks to it.
 */
using Protect.DesktopUI.Localization;
using System.Reactive.Disposables;
using System.Threading.Tasks;

namespace Protect.DesktopUI.ViewModels.DeviceViewModels;

public class DeviceInfoViewModel : DeviceEventsViewModelBase, IDeviceInfoViewModel
{
    private readonly IDeviceViewModel deviceViewModel;

    public DeviceInfoViewModel(IDeviceViewModel deviceViewModel)
        : base(typeof(DeviceInfoViewModel), deviceViewModel)
    {
        this.deviceViewModel = deviceViewModel;
    }

    /// <summary>
    /// Each getter reads the selection again on every access, so it returns null while no device is
    /// selected.
    /// </summary>
    public string SerialNumber => deviceViewModel.SelectedDevice?.SerialNumber;
    public string Firmware => deviceViewModel.SelectedDevice?.FirmwareVersion?.VersionPresentation;
    public string ModelName => deviceViewModel.SelectedDevice?.MachineName;
    public bool? IsLatestFirmwear => deviceViewModel?.isLatestFirmwearForSelectedDevice;

    public async Task UpdateDevice()
    {
        await deviceViewModel.CheckForFirmwareUpdate();
    }
}

/*
 * Contract for the selected device: callers swap it, send commands or relay tests, push
 * configurations, restart it and check firmware. Three events report a change, an update and a
 * disconnection. SelectedDevice is read-only here, so ChangeDevice is the only way to swap it
 * through this interface.
 */
using System;
using System.Threading.Tasks;
using Protect.Architecture.Commands;
using Protect.Architecture.EventArgs;
using Protect.Architecture.Models;

namespace Protect.DesktopUI.ViewModels;

public interface IDeviceViewModel
{
    event EventHandler<DeviceEventArgs> DeviceChanged;
    event EventHandler<DeviceEventArgs> DeviceUpdated;
    event EventHandler<System.EventArgs> DeviceDisconnected;

    Device SelectedDevice { get; }

    bool IsConnected(string serialNumber);
    void ChangeDevice(Device device);
    void UpdateDevice(ICommand command);
    void RelayTest(ICommand command);
    void UpdateDeviceConfiguration(DeviceConfiguration config, bool shouldRestart = true);
    void RestartDevice();
    Task CheckForFirmwareUpdate();

    bool isLatestFirmwearForSelectedDevice { get; set; }
}

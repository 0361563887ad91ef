/*
 * Tracks the selected device by serial number and relays device-manager events to the UI thread,
 * where they are raised again for subscribers such as DeviceEventsViewModelBase. A connect event
 * selects that device, posts a snackbar, notifies listeners, then prompts for unknown devices and
 * for firmware updates, in that order. Configuration changes and restarts go to the communication
 * service, while other commands are queued on the device manager only while a device is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Threading;
using Protect.Architecture.EventArgs;
using AutoMapper;
using DialogHost = DialogHostAvalonia;
using Protect.Architecture.Commands;
using Protect.Architecture.Managers;
using Protect.Architecture.Models;
using Protect.DesktopUI.ViewModels.Dialogs;
using Protect.Architecture.Services;
using Material.Styles;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using ReactiveUI;
using Protect.Infrastructure.Extensions;


namespace Protect.DesktopUI.ViewModels;

public class DeviceViewModel : ViewModelBase, IDeviceViewModel
{
    private readonly IDeviceManager deviceManager;
    private readonly INewDeviceDialogViewModel newDeviceDialogViewModel;
    private readonly IFirmwareService firmwareService;
    private readonly IInstallerService installerService;
    private readonly ILogger<DeviceViewModel> logger;
    private readonly ICommunicationService communicationService;
    /// <summary>
    /// Null until the first connect event or ChangeDevice call.
    /// </summary>
    private string selectedDeviceSerialNumber;
    /// <summary>
    /// Stops ShowFirmwareUpdateDialog from opening a second prompt while one is still awaiting; it
    /// is cleared in that method's finally block.
    /// </summary>
    private bool firmwareUpdateDialogOpen;


    /// <summary>
    /// Written by CheckForFirmwareUpdate and ShowFirmwareUpdateDialog.
    /// </summary>
    public bool isLatestFirmwearForSelectedDevice { get; set; } = true;

    public DeviceViewModel(IDeviceManager deviceManager,
        INewDeviceDialogViewModel newDeviceDialogViewModel,
        IFirmwareService firmwareService,
        IInstallerService installerService,
        ILogger<DeviceViewModel> logger,
        ICommunicationService communicationService)
    {
        this.deviceManager = deviceManager;
        this.newDeviceDialogViewModel = newDeviceDialogViewModel;
        this.firmwareService = firmwareService;
        this.installerService = installerService;
        this.logger = logger;
        this.communicationService = communicationService;

        // Each handler marshals to the Avalonia UI thread before it changes state or raises
        // events.
        deviceManager.DeviceChanged += OnDeviceChanged;
        deviceManager.DeviceUpdated += OnDeviceUpdated;
        deviceManager.DeviceDisconnected += OnDeviceDisconnected;
    }
    
    public event EventHandler<DeviceEventArgs>? DeviceChanged;
    public event EventHandler<DeviceEventArgs>? DeviceUpdated;
    public event EventHandler<System.EventArgs>? DeviceDisconnected;

    /// <summary>
    /// Looked up again on every access, so it becomes null once the serial number is no longer in
    /// deviceManager.Devices.
    /// </summary>
    public Device? SelectedDevice => deviceManager.Devices.GetValueOrDefault(selectedDeviceSerialNumber);

    public void UpdateDeviceConfiguration(DeviceConfiguration config, bool shouldRestart = true)
    {
        // With no selection nothing is sent, and the local copy changes only after the service
        // call returns.
        if (SelectedDevice == null)
        {
            return;
        }
        communicationService.UpdateDeviceConfiguration(config, shouldRestart);
        SelectedDevice.DeviceConfiguration = config;
    }

    public void RestartDevice()
    {
        communicationService.RestartDevice();
    }

    private void OnDeviceChanged(object? sender, DeviceEventArgs e)
    {
        // InvokeAsync lets the awaited steps run in sequence on the UI thread; the returned task
        // is not awaited, so the event source does not wait for the dialogs.
        Dispatcher.UIThread.InvokeAsync(async () =>
        {
            try
            {
                // The selection changes before listeners are notified, so their SelectedDevice
                // reads see the new device.
                selectedDeviceSerialNumber = e.SerialNumber;
                SnackbarHost.Post("Device connected. Serial number: " + e.SerialNumber);
                DeviceChanged?.Invoke(this, e);
                // The new-device dialog is awaited before the firmware check, so these two prompts
                // do not overlap on this path.
                await CheckIfNewDevice(e.SerialNumber);
                await CheckForFirmwareUpdate();
            }
            catch (Exception exception)
            {
                logger.LogError(exception, "Error occurred on event: OnDeviceChanged");
            }
        });
    }

    private async Task CheckIfNewDevice(string serialNumber)
    {
        // The serial number is recorded only after the dialog closes; if Show throws, nothing is
        // saved and the prompt appears again on the next connect.
        if (!Settings.Default.KnownDevices.Contains(serialNumber))
        {
            await DialogHost.DialogHost.Show(newDeviceDialogViewModel);
            Settings.Default.KnownDevices.Add(serialNumber);
            Settings.Default.Save();
        }
    }

    public async Task CheckForFirmwareUpdate()
    {
        // A device with no firmware version skips the comparison and leaves the flag unchanged.
        if (SelectedDevice?.FirmwareVersion != null)
        {
            var latestFirmware = firmwareService.GetLatestFirmware();
            // When IsOlderThan reports the device's version older than the latest, the flag goes
            // false and the prompt opens; otherwise the flag goes true.
            if (latestFirmware != null && SelectedDevice.FirmwareVersion.IsOlderThan(latestFirmware.FirmwareVersion))
            {
                isLatestFirmwearForSelectedDevice = false; // to make UpdateFirmwareButton visible 
                await ShowFirmwareUpdateDialog(latestFirmware);
            }
            else
            {
                isLatestFirmwearForSelectedDevice = true;
                latestFirmware = firmwareService.GetLatestFirmware();
            }
        }
        else
        {
            var latestFirmware = firmwareService.GetLatestFirmware();
        }
    }

    private async Task ShowFirmwareUpdateDialog(Firmware latestFirmware)
    {
        // A second call made while a prompt is awaiting returns at once, without changing the
        // flag.
        if (firmwareUpdateDialogOpen)
        {
            logger.LogDebug("Firmware update dialog is already open. Skipping duplicate prompt.");
            return;
        }

        firmwareUpdateDialogOpen = true;
        try
        {
            // The using declaration disposes the dialog view model when the dialog closes or on
            // the early return.
            using var dialogViewModel = new FirmwareUpdateDialogViewModel(latestFirmware, this, deviceManager);
            // The dialog view model can still find that no update applies; in that case the flag
            // is reset and no dialog is shown.
            if (!dialogViewModel.UpdateAvailable)
            {
                isLatestFirmwearForSelectedDevice = true;
                return;
            }
            // Only the DialogHost already-open error is caught below; any other exception reaches
            // the caller.
            await DialogHost.DialogHost.Show(dialogViewModel);
        }
        catch (InvalidOperationException ex) when (ex.Message.Contains("DialogHost is already open", StringComparison.OrdinalIgnoreCase))
        {
            logger.LogWarning(ex, "Firmware update dialog could not be shown because another dialog is already open.");
        }
        finally
        {
            firmwareUpdateDialogOpen = false;
        }
    }

    private void OnDeviceUpdated(object? sender, DeviceEventArgs e)
    {
        // Post queues the work and returns, unlike the InvokeAsync used for connects.
        Dispatcher.UIThread.Post(() =>
        {
            try
            {
                // Updates for any device other than the selected one are dropped, and the original
                // sender is forwarded instead of this.
                if (SelectedDevice?.SerialNumber != null && SelectedDevice.SerialNumber == e.SerialNumber)
                {
                    DeviceUpdated?.Invoke(sender, e);
                }
            }
            catch (Exception exception)
            {
                logger.LogError(exception, "Error occurred on event: OnDeviceUpdated");
            }
        });
    }

    private void OnDeviceDisconnected(object? sender, System.EventArgs e)
    {
        Dispatcher.UIThread.Post(() =>
        {
            try
            {
                SnackbarHost.Post("Device disconnected.");
                // The selection is left as it is, so SelectedDevice can still return the device if
                // the manager keeps it in Devices.
                DeviceDisconnected?.Invoke(this, e);
            }
            catch (Exception exception)
            {
                logger.LogError(exception, "Error occurred on event: OnDeviceDisconnected");
            }
        });
    }

    public bool IsConnected(string serialNumber)
    {
        // Checks the manager's connected device, which can differ from the selected one; the
        // result is false when nothing is connected, unless serialNumber is also null.
        return deviceManager.ConnectedDevice?.SerialNumber == serialNumber;
    }

    public void ChangeDevice(Device device)
    {
        // The selection changes even when the serial number is not in Devices; SelectedDevice is
        // then null and no event is raised.
        selectedDeviceSerialNumber = device.SerialNumber;
        
        if (SelectedDevice != null)
        { 
            Dispatcher.UIThread.Post(() =>
            {
                try
                {
                    // This raises DeviceChanged without the snackbar, new-device prompt or
                    // firmware check that a real connect triggers.
                    DeviceChanged?.Invoke(this, new DeviceEventArgs(SelectedDevice.SerialNumber));
                }
                catch (Exception e)
                {
                    logger.LogError(e, "Error occurred on event: ChangeDevice");
                }
            });
        }
    }

    public void UpdateDevice(ICommand command)
    {
        if (SelectedDevice != null)
        {
            // The command is queued on the manager rather than sent directly, and it is ignored
            // when no device is selected.
            deviceManager.QueueCommand(command);
        }
    }

    public void RelayTest(ICommand command)
    {
        if (SelectedDevice != null)
        {
            // Same path as UpdateDevice.
            deviceManager.QueueCommand(command);
        }
    }
}

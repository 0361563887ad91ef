using Avalonia.Metadata;
using Protect.Architecture.EventArgs;
using Protect.Architecture.Managers;
using Protect.Architecture.Models;
using ReactiveUI;
using System;

namespace Protect.DesktopUI.ViewModels.Dialogs;

public class FirmwareUpdateDialogViewModel : DeviceEventsViewModelBase, IDisposable
{
    private readonly Firmware latestFirmware;
    private readonly IDeviceViewModel deviceViewModel;
    private readonly IDeviceManager deviceManager;
    private readonly System.Timers.Timer firmwareProgressChecker;


    private bool showProgress;
    private int updateProgress;
    private bool updating;
    private bool completed;
    private bool updateError;
    private bool updateAvailable;

    public FirmwareUpdateDialogViewModel(Firmware latestFirmware, IDeviceViewModel deviceViewModel, IDeviceManager deviceManager)
        :
        base(typeof(FirmwareUpdateDialogViewModel), deviceViewModel)
    {
        this.latestFirmware = latestFirmware;
        this.deviceViewModel = deviceViewModel;
        this.deviceManager = deviceManager;

        // AutoReset is off, so each poll fires once and the handler must restart the timer itself.
        // This keeps polls from overlapping and lets polling stop just by not restarting. 250 ms
        // gives four polls a second.
        firmwareProgressChecker = new System.Timers.Timer(250)
        {
            AutoReset = false,
        };

        firmwareProgressChecker.Elapsed += this.CheckProgress();

        // update availability may depend on the currently selected device
        // firmware version (which we can access through the device view
        // model), so we determine availability after handling base class stuff
        this.RefreshUpdateAvailability();
    }

    public string? CurrentFirmwareVersion => deviceViewModel.SelectedDevice?.FirmwareVersion?.VersionPresentation;
    public string LatestAvailableFirmwareVersion => latestFirmware.FirmwareVersion.VersionPresentation;

    public bool UpdateAvailable
    {
        get => updateAvailable;
        set => this.RaiseAndSetIfChanged(ref updateAvailable, value);
    }

    public bool Updating
    {
        get => updating;
        set => this.RaiseAndSetIfChanged(ref updating, value);
    }

    public bool ShowProgress
    {
        get => showProgress;
        set => this.RaiseAndSetIfChanged(ref showProgress, value);
    }

    public int Progress
    {
        get => updateProgress;
        set => this.RaiseAndSetIfChanged(ref updateProgress, value);
    }

    public bool Completed
    {
        get => completed;
        set => this.RaiseAndSetIfChanged(ref completed, value);
    }

    public bool UpdateError
    {
        get => updateError;
        set => this.RaiseAndSetIfChanged(ref updateError, value);
    }

    /// <summary>
    /// Determines if the firmware can be updated. This requires them
    /// to not be currently updating, that an update is not already
    /// completed and that an update is available
    /// </summary>
    [DependsOn("Updating")]
    [DependsOn("Completed")]
    [DependsOn("UpdateAvailable")]
    private bool CanUpdateFirmware(object? parameter)
    {
        // don't update if we are currently updating or updating is already completed
        if (Updating || Completed)
            return false;

        return UpdateAvailable;
    }


    /// <summary>
    /// Applies the new firmware to the attached device asynchronously.
    /// This is a method and not a property so we can interact with the UI
    /// and allow it to fully load and update its WebView element.
    /// </summary>
    public void UpdateFirmware()
    {
        // Re-check against the device as it is now, so a stale flag cannot start an update on a
        // device that is already current or gone.
        RefreshUpdateAvailability();

        if ((Updating != true) && (Completed != true))
        {
            if (UpdateAvailable != true)
                return;

            // show the progress bar and start checking for progress w/ a timer
            Updating = true;
            ShowProgress = true;
            UpdateError = false;

            try
            {
                // update firmware
                deviceManager.UpdateFirmware(latestFirmware.FirmwarePath!);

                // start the progress checker if it is not already
                if (!firmwareProgressChecker.Enabled)
                {
                    firmwareProgressChecker.Start();
                }
            }
            catch
            {
                // in the event of an error we stop updating, mark
                // update as completed with error
                Updating = false;
                // Completed stays true after a failure. Both this method and CanUpdateFirmware
                // then refuse a retry for the life of this view model.
                Completed = true;
                UpdateError = true;
            }
        }
    }

    /// <summary>
    /// Checks the current progress of the firmware update. If an error was
    /// encountered, the progress will be set to -1. In this case, the
    /// update is marked as in error and completed.
    /// If the progress is 100, or there was an error, all progress checking
    /// will stop
    /// </summary>
    /// <returns>
    /// Timer Elapsed event handler
    /// </returns>
    private System.Timers.ElapsedEventHandler CheckProgress()
    {
        // The poll runs on the UI thread, where the bound properties change.
        return (object? _, System.Timers.ElapsedEventArgs _) => Avalonia.Threading.Dispatcher.UIThread.Post(() =>
        {
            try
            {
                int progress = deviceManager.GetUpdateProgress();
                // The manager reports a failed update as -1 rather than as a percentage.
                if (progress == -1)
                {
                    // in the event of an error we stop updating
                    Updating = false;
                    Completed = true;
                    UpdateError = true;
                    UpdateAvailable = false;
                    return;
                }
                else
                {
                    // Progress is stored before the check, so the bar shows 100 when the update
                    // finishes.
                    Progress = progress;
                    if (Progress == 100)
                    {
                        Updating = false;
                        Completed = true;
                        UpdateAvailable = false;
                    }
                    else
                    {
                        // Restart only after the poll has been handled. Reaching 100 or -1 skips
                        // this, which ends polling.
                        firmwareProgressChecker.Start();
                    }
                }
            }
            catch
            {
                // in the event of an error we stop updating
                Updating = false;
                Completed = true;
                UpdateError = true;
                UpdateAvailable = false;
                return;
            }
        });
    }

    protected override void OnDeviceChanged(object? sender, DeviceEventArgs e)
    {
        RefreshUpdateAvailability();
        base.OnDeviceChanged(sender, e);
    }

    protected override void OnDeviceUpdated(object? sender, DeviceEventArgs e)
    {
        RefreshUpdateAvailability();
        base.OnDeviceUpdated(sender, e);
    }

    protected override void OnDeviceDisconnected(object? sender, System.EventArgs e)
    {
        // make sure that update availability is false if no device is connected
        // and an active update is not in progress
        if (!Updating)
            UpdateAvailable = false;

        base.OnDeviceDisconnected(sender, e);
    }

    /// <summary>
    /// Refreshes data for the currently connected device
    /// </summary>
    private void RefreshUpdateAvailability()
    {
        // Comparing with true maps no device or no firmware version (null) to false.
        UpdateAvailable = deviceViewModel.SelectedDevice?.FirmwareVersion?.IsOlderThan(latestFirmware.FirmwareVersion) == true;
        // CurrentFirmwareVersion is computed from the selected device and has no setter, so its
        // change must be raised by hand.
        this.RaisePropertyChanged(nameof(CurrentFirmwareVersion));
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Close stops the timer, so no further polls are started after disposal.
            firmwareProgressChecker.Close();
        }
    }
}

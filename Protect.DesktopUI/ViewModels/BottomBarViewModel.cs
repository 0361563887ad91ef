/*
 * Backs the bottom bar, reading all device state through the shared device view model and turning
 * user actions into device commands or events. Service mode and clock changes are sent as commands
 * through UpdateDevice. Installation, service start and diagnostics unlock are only passed on as
 * events. A one-second timer re-announces the clock properties, which have no backing fields.
 */
using System;
using System.Timers;
using Timer = System.Timers.Timer;
using DialogHost = DialogHostAvalonia;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.Components;
using Protect.DesktopUI.ViewModels.Dialogs;
using Protect.Infrastructure.Commands;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels;

public class BottomBarViewModel : DeviceEventsViewModelBase, IBottomBarViewModel
{
    public event EventHandler? StartInstallationEvent;
    public event EventHandler? StartServiceEvent;
    public event EventHandler? ServiceModeEnabled;
    public event EventHandler? DiagnosticsUnlocked;

    private readonly IDeviceViewModel deviceViewModel;
    private bool isVisible;

    public BottomBarViewModel(IDeviceViewModel deviceViewModel, ITestShotButtonViewModel testShotButtonViewModel) : base(
        typeof(BottomBarViewModel),
        deviceViewModel)
    {
        TestShotButtonViewModel = testShotButtonViewModel;
        this.deviceViewModel = deviceViewModel;
        SetupDeviceClockChecker();
    }

    public ITestShotButtonViewModel TestShotButtonViewModel { get; }

    public string AppVersionText => "V1.15.3";

    public bool DeviceConnected =>
        deviceViewModel.SelectedDevice?.SerialNumber != null && deviceViewModel.IsConnected(deviceViewModel.SelectedDevice.SerialNumber);

    public bool IsVisible
    {
        get => isVisible;
        set => this.RaiseAndSetIfChanged(ref isVisible, value);
    }

    /// <summary>
    /// Reading this property also raises ServiceModeEnabled, with the nullable mode as sender
    /// rather than this object. ServiceModeText reads it once or twice, so each read of that text
    /// raises the event again.
    /// </summary>
    public bool? ServiceMode
    {
        get
        {
            ServiceModeEnabled?.Invoke(deviceViewModel.SelectedDevice?.ServiceMode, EventArgs.Empty);
            return deviceViewModel.SelectedDevice?.ServiceMode;
        }
        set
        {
            // With a null value or no selected device, nothing is sent and no event is raised.
            if (deviceViewModel.SelectedDevice != null && value.HasValue)
            {
                deviceViewModel.UpdateDevice(new ServiceModeCommand(deviceViewModel.SelectedDevice.SerialNumber, value.Value));

                ServiceModeEnabled?.Invoke(value, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// With no known mode only the upper-cased label is shown; otherwise a space and the
    /// upper-cased localized On or Off follow it.
    /// </summary>
    public string ServiceModeText => $"{Localizer.Instance["ServiceMode"].ToUpperInvariant()}{(ServiceMode.HasValue ? " " + (ServiceMode.Value ? Localizer.Instance["On"].ToUpperInvariant() : Localizer.Instance["Off"].ToUpperInvariant()) : "")}";

    public string DeviceClockText
    {
        get
        {
            var deviceMinute = deviceViewModel.SelectedDevice?.DeviceClock?.ClockMinute;
            var deviceHour = deviceViewModel.SelectedDevice?.DeviceClock?.ClockHour;
            var deviceDay = deviceViewModel.SelectedDevice?.DeviceClock?.ClockDay;
            var deviceMonth = deviceViewModel.SelectedDevice?.DeviceClock?.ClockMonth;
            var deviceYear = deviceViewModel.SelectedDevice?.DeviceClock?.ClockYear;

            // Day and month are unpadded, the year is right-aligned to four places, and hour and
            // minute take two digits, so day 5, month 3, year 2024 at 9:07 gives "5.3.2024 -
            // 09:07". Without a clock every part is null and only separators and padding remain.
            return $"{deviceDay}.{deviceMonth}.{deviceYear,4} - {deviceHour,2:D2}:{deviceMinute,2:D2}";
        }
    }

    /// <summary>
    /// Checks only that a clock exists and that each field lies in a plausible calendar range, not
    /// that it matches the PC time; a year of 2022 or a month of 0 both count as out of sync.
    /// </summary>
    public bool DeviceClockOutOfSync =>
        deviceViewModel.SelectedDevice?.DeviceClock == null || deviceViewModel.SelectedDevice.DeviceClock.ClockMinute is < 0 or > 59 ||
        deviceViewModel.SelectedDevice.DeviceClock.ClockHour is < 0 or > 23 || deviceViewModel.SelectedDevice.DeviceClock.ClockDay is < 1 or > 31 ||
        deviceViewModel.SelectedDevice.DeviceClock.ClockMonth is < 1 or > 12 || deviceViewModel.SelectedDevice.DeviceClock.ClockYear is < 2023 or > 2100;


    public async void RequestDiagnosticsUnlock()
    {
        // Only a dialog result that is the boolean true raises DiagnosticsUnlocked; any other
        // result does nothing.
        if (await DialogHost.DialogHost.Show(new DiagnosticsUnlockDialogViewModel()) is bool unlockGranted && unlockGranted)
            DiagnosticsUnlocked?.Invoke(this, EventArgs.Empty);
    }

    public void SynchronizeClock()
    {
        if (deviceViewModel.SelectedDevice != null)
        {
            // Local PC time is sent; DayOfWeek casts to 0 for Sunday through 6 for Saturday, and
            // the year needs the wider ushort.
            var now = DateTime.Now;

            ClockCommand clockCommand = new(deviceViewModel.SelectedDevice.SerialNumber, (byte)now.Second, (byte)now.Minute, (byte)now.Hour,
                (byte)now.DayOfWeek, (byte)now.Day, (byte)now.Month, (ushort)now.Year);

            deviceViewModel.UpdateDevice(clockCommand);
        }
    }

    public void StartInstallation(EventArgs e)
    {
        StartInstallationEvent?.Invoke(this, e);
    }

    public void StartService(EventArgs e)
    {
        StartServiceEvent?.Invoke(this, e);
    }

    private void SetupDeviceClockChecker()
    {
        // The clock properties raise no change notification of their own, so this ticks every
        // second to make bindings read them again.
        var timer = new Timer(1000);
        timer.Elapsed += (_, _) =>
        {
            this.RaisePropertyChanged(nameof(DeviceClockText));
            this.RaisePropertyChanged(nameof(DeviceClockOutOfSync));
        };
        timer.Start();
    }
}

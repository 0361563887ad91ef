/*
 * Presents status information for the device currently selected in the shared device view model:
 * when service is due, translated status text, which status icon to show, an error and warning
 * summary, and editable identity fields. Most properties are worked out on each read from the
 * selected device. The four identity fields are copied in by SyncDeviceNameInfo whenever a device
 * changes, updates or disconnects. Error details and identity editing open modal dialogs through
 * DialogHost and wait for them to close, and device updates also drive a countdown that spaces out
 * checks for a newer installer.
 */
using DialogHost = DialogHostAvalonia;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.ViewModels.Dialogs;
using Protect.DesktopUI.ViewModels.Templates;
using Protect.Infrastructure.Commands;
using NLog;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Protect.Architecture.Configuration;
using Protect.Architecture.Services;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Localization;

namespace Protect.DesktopUI.ViewModels.DeviceViewModels;

public class DeviceStatusViewModel : DeviceEventsViewModelBase, IDeviceStatusViewModel
{
    private readonly IDeviceViewModel deviceViewModel;
    private readonly IDomainSettings domainSettings;
    private readonly IDeviceErrorDialogViewModel deviceErrorDialogViewModel;
    private readonly IInstallerService installerService;
    private bool editDeviceIdsEnabled;
    private string customerName;
    private string machineLocation;
    private string street;
    private string city;
    /// <summary>
    /// Counts device updates down between installer checks, and 0 means the next update runs a
    /// check. Each check resets it to 100, so with steady updates the checks fall on updates 1,
    /// 102, 203 and so on.
    /// </summary>
    private byte u8CheckInstallerInterval_counter;
    /// <summary>
    /// Set once the new-installer dialog has been shown, after which the countdown settles at 0 and
    /// no further checks run.
    /// </summary>
    private bool bNewInstallerDialogShownOnce;

    public DeviceStatusViewModel(IDeviceViewModel deviceViewModel, IDomainSettings domainSettings, IDeviceErrorDialogViewModel deviceErrorDialogViewModel, IInstallerService installerService)
        : base(typeof(DeviceStatusViewModel), deviceViewModel)
    {
        this.deviceViewModel = deviceViewModel;
        this.domainSettings = domainSettings;
        this.deviceErrorDialogViewModel = deviceErrorDialogViewModel;
        this.installerService = installerService;
    }

    public bool DeviceIsSelected => deviceViewModel.SelectedDevice != null;

    public string CustomerName
    {
        get => customerName;
        set => this.RaiseAndSetIfChanged(ref customerName, value);
    }

    public string MachineLocation
    {
        get => machineLocation;
        set => this.RaiseAndSetIfChanged(ref machineLocation, value);
    }

    public string Street
    {
        get => street;
        set => this.RaiseAndSetIfChanged(ref street, value);
    }

    public string City
    {
        get => city;
        set => this.RaiseAndSetIfChanged(ref city, value);
    }

    /// <summary>
    /// Last service date plus the configured service interval, minus now. It goes negative once
    /// service is overdue and is null without a selected device or a last service date.
    /// </summary>
    private TimeSpan? TimeUntilService =>
        deviceViewModel.SelectedDevice != null && deviceViewModel.SelectedDevice.LastService.HasValue
            ? deviceViewModel.SelectedDevice.LastService.Value.Add(domainSettings.NextServiceSpan) - DateTime.Now
            : null;

    /// <summary>
    /// TimeSpan.Days truncates toward zero, so 20.7 days left shows 20 and 1.5 days overdue shows
    /// -1, followed by the last service date in short format. A value of -3650 days or less shows 0
    /// days with the not-available text in place of the date.
    /// </summary>
    public string DaysUntilService => TimeUntilService.HasValue && deviceViewModel.SelectedDevice != null && deviceViewModel.SelectedDevice.LastService.HasValue
        ? TimeUntilService.Value.Days > -3650
            ? $"{TimeUntilService.Value.Days} {Localizer.Instance["Days"]} ({deviceViewModel.SelectedDevice.LastService.Value:d})"
            : $"0 {Localizer.Instance["Days"]} ({Localizer.Instance["LastServiceNA"]})"
        : Localizer.Instance["ServiceDateNotAvailable"];

    /// <summary>
    /// An overdue service has a negative remaining time, so it also counts as upcoming whenever the
    /// alert span is zero or more. The value is null when there is no service date.
    /// </summary>
    public bool? ServiceIsUpcoming =>
        TimeUntilService.HasValue
            ? TimeUntilService < domainSettings.NextServiceAlertSpan
            : null;

    public bool ServiceNotAvailable => TimeUntilService == null;

    public string Status
    {
        get
        {
            Device device = deviceViewModel.SelectedDevice;

            if (device == null)
            {
                return null;
            }

            // The status can be null, which leaves the text null. In service mode the operating
            // status is added as "<status> (<operating status>)".
            string statusText = device.Status?.Translate();

            if (device.Status == DeviceStatus.ServiceMode)
            {
                string operatingStatus = GetServiceModeOperatingStatus(device);

                if (operatingStatus != null)
                {
                    return $"{statusText} ({operatingStatus})";
                }
            }

            return statusText;
        }
    }

    /// <summary>
    /// A triggered disarm takes precedence over the fog status. A null fog status returns null, and
    /// Status then shows the plain status text.
    /// </summary>
    private static string GetServiceModeOperatingStatus(Device device)
    {
        if (device.DisarmTriggered)
        {
            return DeviceStatus.Disabled.Translate();
        }

        return device.FogStatus?.Translate();
    }

    public string DemoModeText => $"({Localizer.Instance["DemoMode"].ToUpperInvariant()})";

    public bool? StatusIsError => deviceViewModel.SelectedDevice?.Status == DeviceStatus.Error;

    /// <summary>
    /// An Error status or any listed error counts as erroneous. Without a selected device, both
    /// this and WarningState come out false rather than null.
    /// </summary>
    private bool? ErroneousState =>
        deviceViewModel.SelectedDevice?.Status == DeviceStatus.Error || deviceViewModel.SelectedDevice?.Errors.Any() == true;

    /// <summary>
    /// Warnings are ignored while the status is Error, so the warning icon never competes with the
    /// error icon.
    /// </summary>
    private bool? WarningState => deviceViewModel.SelectedDevice?.Status == DeviceStatus.Error ? false : deviceViewModel.SelectedDevice?.Warnings.Any() == true;

    /// <summary>
    /// True only when a configuration exists with PC mode off and DIP switches 2, 3 and 4 all off.
    /// This forces the error icon and hides the warning icon, the ready icon and the details
    /// button.
    /// </summary>
    public bool DipFogAmountDemoMode => 
        (deviceViewModel.SelectedDevice?.DeviceConfiguration is DeviceConfiguration { PcMode: false, DipSwitch2: false, DipSwitch3: false, DipSwitch4: false });

    /// <summary>
    /// Exactly one of the three icon flags is true: error takes priority, then warning, and
    /// otherwise ready, which is also what shows when no device is selected.
    /// </summary>
    public bool StatusIconShowError => ErroneousState == true || DipFogAmountDemoMode;

    public bool StatusIconShowWarning => WarningState == true && ErroneousState == false && !DipFogAmountDemoMode;

    public bool StatusIconShowReady => WarningState == false && ErroneousState == false && !DipFogAmountDemoMode;

    public bool ShowSeeErrorDetailsButton => (ErroneousState == true || WarningState == true) && !DipFogAmountDemoMode;

    public string SeeDetailsText
    {
        get
        {
            // Builds text such as "SEE DETAILS (2 ERRORS, 1 WARNING)", or "SEE DETAILS (3
            // WARNINGS)" when there are no errors, from the localized words. The warning part is
            // always written, so a single error gives "(1 ERROR, 0 WARNINGS)".
            string text = "";

            int? errorCount = deviceViewModel.SelectedDevice?.Errors.Count;
            int? warningCount = deviceViewModel.SelectedDevice?.Warnings.Count;


            if (errorCount != 0 || warningCount != 0)
            {
                text = Localizer.Instance["SeeDetails"].ToUpperInvariant() ?? "";
            }

            switch (errorCount)
            {
                case 0:
                    text += " (";
                    break;
                case 1:
                    text += " (1 " + Localizer.Instance["Error"].ToUpperInvariant();
                    break;
                default:
                    text += $" ({deviceViewModel.SelectedDevice?.Errors.Count} {Localizer.Instance["Errors"].ToUpperInvariant()}";
                    break;
            }

            if (errorCount > 0)
            {
                text += ", ";
            }

            switch (warningCount)
            {
                case 0:
                    text += "0 " + Localizer.Instance["Warnings"].ToUpperInvariant() + ")";
                    break;
                case 1:
                    text += "1 " + Localizer.Instance["Warning"].ToUpperInvariant() + ")";
                    break;
                default:
                    text += $"{deviceViewModel.SelectedDevice?.Warnings.Count} {Localizer.Instance["Warnings"].ToUpperInvariant()})";
                    break;
            }

            return text;
        }
    }

    public bool SeeErrorDetailsClickAble =>
        deviceViewModel.SelectedDevice?.Errors.Any() == true
        || deviceViewModel.SelectedDevice?.Warnings.Any() == true;

    public string PcModeString
    {
        get
        {
            if (deviceViewModel.SelectedDevice?.DeviceConfiguration?.PcMode == null)
            {
                return null;
            }

            return deviceViewModel.SelectedDevice.DeviceConfiguration?.PcMode == false ? Localizer.Instance["Dip"] : Localizer.Instance["PcTool"];
        }
    }
    public bool? PcMode => deviceViewModel.SelectedDevice?.DeviceConfiguration?.PcMode;

    /// <summary>
    /// Copies the current errors and warnings into new collections on the shared dialog view model
    /// before showing it, so the dialog reflects the state at the moment of the click. Nothing
    /// happens without a selected device.
    /// </summary>
    public async Task SeeErrorDetails()
    {
        if (deviceViewModel.SelectedDevice != null)
        {
            var errorMessages = deviceViewModel.SelectedDevice.Errors.Select(x => new DeviceErrorMessageTemplate(x));

            deviceErrorDialogViewModel.Errors = new ObservableCollection<DeviceErrorMessageTemplate>(errorMessages);

            var warningMessages = deviceViewModel.SelectedDevice.Warnings.Select(x => new DeviceWarningMessageTemplate(x));

            deviceErrorDialogViewModel.Warnings = new ObservableCollection<DeviceWarningMessageTemplate>(warningMessages);

            await DialogHost.DialogHost.Show(deviceErrorDialogViewModel);
        }
    }

    public bool EditDeviceIdsEnabled { get => editDeviceIdsEnabled; 
        set => this.RaiseAndSetIfChanged(ref editDeviceIdsEnabled, value); }

    public async Task EditDeviceIds()
    {
        // Cleared right after the awaited dialog closes, so it is true only while the edit dialog
        // is open.
        EditDeviceIdsEnabled = true;
        var viewModel = new EditDeviceIdsDialogViewModel(deviceViewModel.SelectedDevice?.Identity?.CustomerName,
            deviceViewModel.SelectedDevice?.Identity?.MachineLocation,
            deviceViewModel.SelectedDevice?.Identity?.Street,
            deviceViewModel.SelectedDevice?.Identity?.City);

        await DialogHost.DialogHost.Show(viewModel);
        EditDeviceIdsEnabled = false;
        // Nothing is sent unless the dialog reports Saved and the selected device, read again
        // after the dialog closes, still has an identity. The command carries that device's serial
        // number and the dialog's Location, MachineLocation, Street and City values.
        if (viewModel.Saved)
        {
            if (deviceViewModel.SelectedDevice?.Identity != null)
            {
                deviceViewModel.UpdateDevice(new IdentityCommand(deviceViewModel.SelectedDevice.SerialNumber,
                    viewModel.Location, viewModel.MachineLocation, viewModel.Street, viewModel.City));
            }
        }
    }

    public async Task ShowNewInstallerDialog()
    {
        await DialogHost.DialogHost.Show(new NewInstallerReadyDialogViewModel());
    }

    protected override void OnDeviceChanged(object sender, Architecture.EventArgs.DeviceEventArgs e)
    {
        base.OnDeviceChanged(sender, e);
        SyncDeviceNameInfo();
    }

    protected override void OnDeviceUpdated(object sender, Architecture.EventArgs.DeviceEventArgs e)
    {
        base.OnDeviceUpdated(sender, e);
        SyncDeviceNameInfo();
        // A check runs only once the countdown has reached 0 and the dialog has not yet been
        // shown. ShowNewInstallerDialog is not awaited, so this handler returns while the dialog
        // is still open.
        if(u8CheckInstallerInterval_counter == 0)
        { 
            if(bNewInstallerDialogShownOnce == false)
            { 
                if(installerService.IsNewerInstallerAvailable())
                {
                    ShowNewInstallerDialog();
                    bNewInstallerDialogShownOnce = true;
                }
                u8CheckInstallerInterval_counter = 100;
            }
        }
        else
        {
            u8CheckInstallerInterval_counter--;
        }
    }

    protected override void OnDeviceDisconnected(object sender, EventArgs e)
    {
        base.OnDeviceDisconnected(sender, e);
        SyncDeviceNameInfo();
        // Resetting the countdown makes the first update after a reconnect check for a newer
        // installer at once, unless the dialog was already shown.
        u8CheckInstallerInterval_counter = 0;
    }

    /// <summary>
    /// All four fields become null when there is no selected device or identity.
    /// RaiseAndSetIfChanged sends a notification only for fields whose value actually changes.
    /// </summary>
    private void SyncDeviceNameInfo()
    {
        CustomerName = deviceViewModel.SelectedDevice?.Identity?.CustomerName;
        MachineLocation = deviceViewModel.SelectedDevice?.Identity?.MachineLocation;
        Street = deviceViewModel.SelectedDevice?.Identity?.Street;
        City = deviceViewModel.SelectedDevice?.Identity?.City;
    }
}

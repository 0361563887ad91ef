/*
 * Shows the selected device's event log, optionally filtered to warnings and errors, and writes a
 * plain-text system report plus the formatted log lines through the log handler. Device events
 * from the base class drive it. A device change sets up logging and loads that device's logs. A
 * device update rebuilds the logs only when the device's new-report counter has moved, and then
 * queues the file write on the UI dispatcher. allLogs holds the full formatted list and Logs is
 * the filtered copy the view binds to; both are replaced, never mutated. A one-shot 250 ms timer
 * polls the handler's reading flag after ReadLog so the view's progress indicator refreshes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Threading;
using Microsoft.Extensions.Logging;
using Protect.Architecture.Handlers;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.Architecture.Services;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Localization;
using ReactiveUI;
using Timer = System.Timers.Timer;

namespace Protect.DesktopUI.ViewModels
{
    /// <summary>
    /// Every report and display value is read from deviceViewModel.SelectedDevice at the moment it
    /// is needed, so the output reflects whichever device is selected then.
    /// </summary>
    public class LogViewModel : DeviceEventsViewModelBase, ILogViewModel
    {
        #region Private Members

        #region Services

        private readonly IDeviceLogHandler deviceLogHandler;
        private readonly IMailApiService mailApiService;
        private readonly IDeviceViewModel deviceViewModel;
        private readonly ILogger logger;

        #endregion

        #region View Bindings

        /// <summary>
        /// Filtered collection bound by the view. ApplyLogFilter always assigns a new instance
        /// through the Logs setter, so a change notification is raised.
        /// </summary>
        private ObservableCollection<Templates.LogTextTemplate> logs = new ObservableCollection<Templates.LogTextTemplate>();
        /// <summary>
        /// Unfiltered formatted entries. UpdateLogs replaces the whole instance, which keeps a
        /// reference captured by an earlier write pointing at that earlier data.
        /// </summary>
        private ObservableCollection<Templates.LogTextTemplate> allLogs = new ObservableCollection<Templates.LogTextTemplate>();
        private bool showWarningsAndErrorsOnly;

        #endregion

        // Private variables
        private int iSystemReportsUpdates_last = 0;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread, which is
        /// why LogReadProgressCheck posts its notification through the dispatcher.
        /// </summary>
        private readonly Timer logReadProgressSpinnerTimer = new Timer();

        #endregion

        #region Constructor

        public LogViewModel(IDeviceLogHandler deviceLogHandler, IMailApiService mailApiService, IDeviceViewModel deviceViewModel, ILogger<LogViewModel> logger) : base(typeof(LogViewModel), deviceViewModel)
        {
            this.deviceLogHandler = deviceLogHandler;
            this.mailApiService = mailApiService;
            this.deviceViewModel = deviceViewModel;
            this.logger = logger;

            // The timer is configured here but not started; ReadLog starts it.
            SetupLogReadProgressTimer();
        }

        private void SetupLogReadProgressTimer()
        {
            logReadProgressSpinnerTimer.Interval = 250;
            logReadProgressSpinnerTimer.Elapsed += LogReadProgressCheck;
            // With AutoReset off, each Start gives exactly one Elapsed, so ticks cannot overlap.
            // LogReadProgressCheck decides whether to re-arm it.
            logReadProgressSpinnerTimer.AutoReset = false;
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Runs when another device is selected. Logging is set up for the new serial number before
        /// its logs are formatted.
        /// </summary>
        protected override void OnDeviceChanged(object sender, Protect.Architecture.EventArgs.DeviceEventArgs e)
        {
            base.OnDeviceChanged(sender, e);

            deviceLogHandler.SetupDeviceLogging(e.SerialNumber);
            // Null when no device is selected or it carries no log list. In that case the
            // displayed collections are left as they were.
            List<DeviceLog> logs = deviceViewModel.SelectedDevice?.Logs;
            if (logs != null)
                UpdateLogs(logs);
        }

        /// <summary>
        /// Runs on every update of the selected device, but only rebuilds and writes logs when a
        /// new system report is signalled.
        /// </summary>
        protected override void OnDeviceUpdated(object sender, Protect.Architecture.EventArgs.DeviceEventArgs e)
        {
            base.OnDeviceUpdated(sender, e);

            List<DeviceLog> logs = deviceViewModel.SelectedDevice?.Logs;

            ObservableCollection<Templates.LogTextTemplate> formattedLogs;
            string strHeader;

            // Guards on the report counter rather than on the log contents. Example: the last seen
            // value starts at 0, so updates with counter 0 do nothing. When the device reports 1,
            // the report is built and written and 1 is stored. Later updates still carrying 1 are
            // skipped.
            if ((logs != null) && (deviceViewModel.SelectedDevice.iNewSystemReportAvailable != iSystemReportsUpdates_last))
            {
                // The header is built synchronously from the current device state, so it matches
                // the log snapshot formatted on the next line.
                strHeader = CreateSystemReportText();
                formattedLogs = UpdateLogs(logs);

                // The write is queued at background priority. The captured locals make it use this
                // update's header and lines, even if allLogs is replaced before it runs.
                Dispatcher.UIThread.InvokeAsync(async () =>
                {
                    await deviceLogHandler.WriteDeviceLog(e.SerialNumber, formattedLogs.Select(x => x.Text), strHeader);
                }, DispatcherPriority.Background);

                // Stored right after queueing, not after the write finishes, so a write that fails
                // is not repeated for the same counter value.
                iSystemReportsUpdates_last = deviceViewModel.SelectedDevice.iNewSystemReportAvailable;
            }
        }

        private void LogReadProgressCheck(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Raise the change notification before checking, so the view also picks up the final
            // false value once reading ends. This runs on the timer's thread, so the notification
            // is posted to the UI thread.
            Dispatcher.UIThread.Post(() => this.RaisePropertyChanged(nameof(LogIsBeingRead)));
            // While the handler still reports reading, Start arms another single 250 ms tick. Once
            // it reports false, the notification above has already carried that final value to the
            // view.
            if (LogIsBeingRead)
            {
                logReadProgressSpinnerTimer.Start();
            }
            else
            {
                logReadProgressSpinnerTimer.Stop();
            }
        }

        #endregion

        #region View Bindings

        /// <summary>
        /// Joins customer name and machine location with ", ", skipping blank parts. Example:
        /// "North Site" and "Hall 2" give "North Site, Hall 2", and a blank name gives just "Hall
        /// 2". Returns an empty string when both are blank, and null only when no device is
        /// selected.
        /// </summary>
        public string Location
        { 
            get
            {
                if (deviceViewModel.SelectedDevice != null)
                {
                    string customerName = deviceViewModel.SelectedDevice?.Identity?.CustomerName;
                    string machineLocation = deviceViewModel.SelectedDevice?.Identity?.MachineLocation;

                    StringBuilder location = new StringBuilder();
                    if (!string.IsNullOrWhiteSpace(customerName))
                        location.Append(customerName);
                    if (!string.IsNullOrWhiteSpace(machineLocation))
                    {
                        if(location.Length > 0)
                            location.Append(", ");
                        location.Append(machineLocation);
                    }

                    return location.ToString();
                }

                return null;
            }
        }
        
        /// <summary>
        /// Same joining rule as Location, applied to street and city; null only when no device is
        /// selected.
        /// </summary>
        public string Address
        {
            get
            {
                if (deviceViewModel.SelectedDevice != null)
                {
                    string street = deviceViewModel.SelectedDevice?.Identity?.Street;
                    string city = deviceViewModel.SelectedDevice?.Identity?.City;

                    StringBuilder location = new StringBuilder();
                    if (!string.IsNullOrWhiteSpace(street))
                        location.Append(street);
                    if (!string.IsNullOrWhiteSpace(city))
                    {
                        if (location.Length > 0)
                            location.Append(", ");
                        location.Append(city);
                    }

                    return location.ToString();
                }

                return null;
            }
        }

        /// <summary>
        /// Passes through the handler's value; no change notification for it is raised in this
        /// class.
        /// </summary>
        public string LogHeader
        { 
            get
            {
                return deviceLogHandler.LogHeader;
            }
        }

        public ObservableCollection<Templates.LogTextTemplate> Logs
        {
            get { return logs; }
            set { this.RaiseAndSetIfChanged(ref logs, value); }
        }

        /// <summary>
        /// The setter raises the notification before filtering because ApplyLogFilter reads the new
        /// value back through the getter.
        /// </summary>
        public bool ShowWarningsAndErrorsOnly
        { 
            get
            {
                return showWarningsAndErrorsOnly;
            }
            set
            { 
                this.RaiseAndSetIfChanged(ref showWarningsAndErrorsOnly, value);
                ApplyLogFilter();
            }
        }

        /// <summary>
        /// Computed from the handler on every read. The view only learns of changes through the
        /// notifications posted by LogReadProgressCheck.
        /// </summary>
        public bool LogIsBeingRead
        { 
            get {
                return deviceLogHandler.LogIsBeingRead;
            }
        }

        #endregion

        #region Others

        /// <summary>
        /// Formats each device entry with the handler, drops entries for which it returns null, and
        /// wraps the rest in templates. The unfiltered list is returned, so the file written in
        /// OnDeviceUpdated gets every entry whatever the filter setting.
        /// </summary>
        private ObservableCollection<Templates.LogTextTemplate> UpdateLogs(IEnumerable<DeviceLog> deviceLogs)
        {
            allLogs = new ObservableCollection<Templates.LogTextTemplate>(deviceLogs
                        .Select(deviceLogHandler.FormatDeviceLog)
                        .Where(x => x != null)
                        .Select(x => new Templates.LogTextTemplate(x)));

            ApplyLogFilter();

            return allLogs;
        }

        private void ApplyLogFilter()
        {
            // With the filter on, only entries flagged as warning or error are kept. Either way a
            // fresh collection is built, so the view never shares the allLogs instance.
            var visibleLogs = ShowWarningsAndErrorsOnly ? allLogs.Where(x => x.IsWarningOrError) : allLogs;
            Logs = new ObservableCollection<Templates.LogTextTemplate>(visibleLogs);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Does nothing without a selected device that has a serial number. Otherwise it asks the
        /// handler to read and starts polling the reading flag.
        /// </summary>
        public void ReadLog()
        {
            if (deviceViewModel.SelectedDevice?.SerialNumber != null)
            {
                deviceLogHandler.ReadLog(deviceViewModel.SelectedDevice.SerialNumber);
                logReadProgressSpinnerTimer.Start();
            }
        }

        public void OpenLogDirectory()
        {
            var path = deviceLogHandler.LogDirPath;
            if (Directory.Exists(path))
            {
                // Opens the folder with explorer.exe. A missing directory is only logged as a
                // warning.
                Process.Start("explorer.exe", path);
            }
            else
            {
                logger.LogWarning($"Directory do not exist: {path}");
            }
        }

        /// <summary>
        /// The attachment path is the log directory plus "&lt;serial&gt;.txt", resolved to a full
        /// path. It is attached only if that file exists, but the mail popup opens either way.
        /// </summary>
        public void MailLog()
        {
            if(deviceViewModel.SelectedDevice != null)
            {
                var path = Path.GetFullPath(Path.Combine(deviceLogHandler.LogDirPath, deviceViewModel.SelectedDevice.SerialNumber + ".txt"));
                if(File.Exists(path))
                {
                    mailApiService.AddAttachment(path);
                }
            }

            // The popup runs on a background task so the caller returns at once. Exceptions are
            // caught and logged because nothing awaits or observes the task.
            Task.Factory.StartNew(() => {
                try
                {
                    mailApiService.SendMailPopup(String.Empty, String.Empty);
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "Failed to send email.");
                }
            });
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Builds the report as sections: report date, identification, status, configuration, and
        /// event log header. Each section opens with a separator, an upper-cased localized title
        /// and another separator. Most rows come from CreateSystemReportLine, so labels line up at
        /// column 35.
        /// </summary>
        private string CreateSystemReportText()
        {
            // Work variables
            string strText;
            string strWork;

            strText = "";

            // Header
            strWork = CreateSystemReportLine("Report_date", DateTime.Now.ToString(), 2);
            strText += strWork;

            strText += "________________________________________________________________________________\r\n";
            strText += Localizer.Instance["Identification"].ToUpperInvariant() + "\r\n";
            strText += "________________________________________________________________________________\r\n";

            // Device Info
            strText += CreateSystemReportLine("Site_location", deviceViewModel.SelectedDevice?.Identity?.CustomerName, 1);
            strText += CreateSystemReportLine("Machine_location", deviceViewModel.SelectedDevice?.Identity?.MachineLocation, 1);
            strText += CreateSystemReportLine("Street", deviceViewModel.SelectedDevice?.Identity?.Street, 1);
            strText += CreateSystemReportLine("City", deviceViewModel.SelectedDevice?.Identity?.City, 2);

            strText += CreateSystemReportLine("Model", deviceViewModel.SelectedDevice?.MachineName, 1);
            strText += CreateSystemReportLine("Firmware", deviceViewModel.SelectedDevice?.FirmwareVersion?.VersionPresentation, 1);
            strText += CreateSystemReportLine("PCB_SN", deviceViewModel.SelectedDevice?.SerialNumber, 1);
            strText += CreateSystemReportLine("Machine_SN", deviceViewModel.SelectedDevice?.MachineSerialNumber, 2);

            // Status
            strText += "________________________________________________________________________________\r\n";
            strText += Localizer.Instance["Status"].ToUpperInvariant() + "\r\n";
            strText += "________________________________________________________________________________\r\n";

            strText += CreateSystemReportLine("Machine_status", deviceViewModel.SelectedDevice?.Status?.Translate(), 1);
            strText += CreateSystemReportLine("Errors", GetErrorsString(), 1);
            strText += CreateSystemReportLine("Warnings", GetWarningsString(), 1);
            // Adding 0.5 before the int cast rounds non-negative values to the nearest whole
            // number. Example: 21.5 becomes 22 and 21.4 becomes 21.
            strText += CreateSystemReportLine("Heater_temperature", $"{(int)(deviceViewModel.SelectedDevice?.HeaterTemperature + 0.5)}", 1);
            strText += CreateSystemReportLine("Board_temperature", $"{(int)(deviceViewModel.SelectedDevice?.BoardTemperature + 0.5)}", 1);
            strText += CreateSystemReportLine("Fluid_level", deviceViewModel.SelectedDevice?.DeviceFluid?.FluidLevel?.ToString(), 1);
            strText += CreateSystemReportLine("Fluid_tag_status", deviceViewModel.SelectedDevice?.DeviceFluid?.FluidStatus?.Translate(), 1);
            strText += CreateSystemReportLine("Battery_health", deviceViewModel.SelectedDevice?.DeviceBattery?.BatteryStatus?.Translate(), 1);
            // Dividing by 1000.0 treats the stored value as millivolts, printed with one decimal.
            // Example: 12400 becomes "12.4 V".
            strText += CreateSystemReportLine("Battery_voltage", String.Format("{0, 1:F1} V", (deviceViewModel.SelectedDevice?.DeviceBattery?.Voltage) / 1000.0), 1);
            // Two decimals here. Example: 350 becomes "0.35 V".
            strText += CreateSystemReportLine("Battery_load_test_Vdiff", String.Format("{0, 1:F2} V", (deviceViewModel.SelectedDevice?.DeviceBattery?.TestVoltageDiff) / 1000.0), 1);
            strText += CreateSystemReportLine("Battery_load_test_Vload", String.Format("{0, 1:F1} V", (deviceViewModel.SelectedDevice?.DeviceBattery?.TestVoltageLoad) / 1000.0), 1);
            strText += CreateSystemReportLine("Lifetime_ON", GetSeconds2YearsDaysHoursString(deviceViewModel.SelectedDevice?.iMachineLifetime_ON_time_seconds), 1);
            strText += CreateSystemReportLine("Lifetime_heat", GetSeconds2YearsDaysHoursString(deviceViewModel.SelectedDevice?.iMachineLifetime_Heat_time_seconds), 1);
            // When no device is selected, the ?. chain yields null and the row shows only its
            // label.
            strText += CreateSystemReportLine("Lifetime_shots", deviceViewModel.SelectedDevice?.iMachineLifetime_Shots.ToString(), 2);

            // Configuration
            strText += "________________________________________________________________________________\r\n";
            strText += Localizer.Instance["Configuration"].ToUpperInvariant() + "\r\n";
            strText += "________________________________________________________________________________\r\n";

            // Only an explicit true selects the first text; false or a null configuration reports
            // DIP.
            if (deviceViewModel.SelectedDevice?.DeviceConfiguration?.PcMode == true)
            {
                strText += CreateSystemReportLine("Configuration_approach", "IntellieSuite 2", 2);
            }
            else
            {
                strText += CreateSystemReportLine("Configuration_approach", "DIP", 2);
            }

            // Each block already ends its own lines, so the extra CRLF adds a blank line after it.
            strText += GetTriggerConfigurationText() + "\r\n";

            strText += GetShotConfigurationText() + "\r\n";

            strText += GetInputPolaritiesText() + "\r\n";

            strText += CreateSystemReportLine("Power_saving", GetPowerSavingText(), 1);
            strText += CreateSystemReportLine("Fire_delay", $"{deviceViewModel.SelectedDevice?.DeviceConfiguration?.ShotDelay} {Localizer.Instance["Seconds"]}", 1);
            // Boolean and nullable values are written via interpolation, so they print as True or
            // False, or as nothing when null.
            strText += CreateSystemReportLine("Fire_blocking", $"{deviceViewModel.SelectedDevice?.DeviceConfiguration?.BlockShotOnFireAlarm}", 1);
            strText += CreateSystemReportLine("Use_external_tamper", $"{deviceViewModel.SelectedDevice?.DeviceConfiguration?.ExternalTamper}", 1);
            strText += CreateSystemReportLine("Use_onboard_tamper", $"{deviceViewModel.SelectedDevice?.DeviceConfiguration?.InternalTamperConfig}", 1);

            // Logs
            strText += "________________________________________________________________________________\r\n";
            strText += Localizer.Instance["Event_log"].ToUpperInvariant() + "\r\n";
            strText += "________________________________________________________________________________\r\n";

            // Only the handler's header closes the report; the log lines themselves are passed
            // separately to WriteDeviceLog.
            strText += deviceLogHandler.LogHeader + "\r\n";

            return strText;
        }

        /// <summary>
        /// The localized label gets a colon and is padded with spaces to 35 characters, then the
        /// value follows, then the requested number of CRLFs. A count of 2 leaves a blank line.
        /// Labels of 35 characters or more are not cut, so the value follows straight after. A null
        /// value appends nothing.
        /// </summary>
        private string CreateSystemReportLine(string strDescription, string strValue, int iNumOf_CR_LF)
        {
            string strWork;
            string strText;

            strText = "";

            strWork = Localizer.Instance[strDescription] + ":";
            strText = strWork.PadRight(35, ' ');
            strText += strValue;

            for (int iIdx = 0; iIdx < iNumOf_CR_LF; iIdx++)
                strText += "\r\n";

            return strText;
        }

        /// <summary>
        /// The header row puts "INPUT:" and "CONFIGURATION:" in the same 35-column layout. The
        /// input names below are fixed English text padded with literal spaces to that width.
        /// </summary>
        private string GetTriggerConfigurationText()
        {
            string strText;

            strText = "";

            strText += Localizer.Instance["Input"].ToUpperInvariant() + ":";
            strText = strText.PadRight(35, ' ');
            strText += Localizer.Instance["Configuration"].ToUpperInvariant() + ":\r\n";

            strText += "Disable                            ";
            strText += deviceViewModel.SelectedDevice?.InputDisableFunctionality?.Translate() + "\r\n";

            strText += "Primary                            ";
            strText += deviceViewModel.SelectedDevice?.InputPrimaryFunctionality?.Translate() + "\r\n";

            strText += "Secondary                          ";
            strText += deviceViewModel.SelectedDevice?.InputSecondaryFunctionality?.Translate() + "\r\n";

            strText += "Fire                               ";
            strText += deviceViewModel.SelectedDevice?.InputFireFunctionality?.Translate() + "\r\n";

            strText += "Tamper                             ";
            strText += deviceViewModel.SelectedDevice?.InputTamperFunctionality?.Translate() + "\r\n";

            strText += "AUX                                ";
            strText += deviceViewModel.SelectedDevice?.InputAuxFunctionality?.Translate() + "\r\n";

            return strText;
        }

        /// <summary>
        /// Writes one row each for the mandatory shot and the first two optional shots, each with a
        /// volume and visibility suffix when applicable.
        /// </summary>
        private string GetShotConfigurationText()
        {
            string strWork;
            string strText;

            strText = "";

            strWork = Localizer.Instance["Shot"].ToUpperInvariant() + ":";
            strText = strWork.PadRight(35, ' ');
            strWork = Localizer.Instance["Type"].ToUpperInvariant() + ":\r\n";
            strText += strWork;

            //**************** Mandatory shot information ****************
            strWork = "";

            // The volume and visibility suffix is added only for Standard and Turbo. Other
            // shot types show just the translated type.
            if ((deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.ShotType == ShotType.Standard)
                || (deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.ShotType == ShotType.Turbo))
            {
                // Example: a Standard shot with volume 50 and visibility 10 gets the suffix "
                // (50m3 / 10cm )".
                strWork = " (" + deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.VolumeToCover + "m3 / ";

                strWork += deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.Visibility + "cm )";
            }

            strText += CreateSystemReportLine("Mandatory", deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.ShotType.Translate() + strWork, 1);

            //**************** Optional 1 shot information ****************
            strWork = "";

            // When a configuration exists, OptionalShotConfigurations must be non-null and hold at
            // least two entries, because indexes 0 and 1 are read directly.
            if ((deviceViewModel.SelectedDevice?.DeviceConfiguration?.OptionalShotConfigurations[0]?.ShotType == ShotType.Standard)
                || (deviceViewModel.SelectedDevice?.DeviceConfiguration?.OptionalShotConfigurations[0]?.ShotType == ShotType.Turbo))
            {
                strWork = " (" + deviceViewModel.SelectedDevice?.DeviceConfiguration?.OptionalShotConfigurations[0]?.VolumeToCover + "m3 / ";

                strWork += deviceViewModel.SelectedDevice?.DeviceConfiguration?.OptionalShotConfigurations[0]?.Visibility + "cm )";
            }

            strText += CreateSystemReportLine("Optional_1", deviceViewModel.SelectedDevice?.DeviceConfiguration?.OptionalShotConfigurations[0]?.ShotType.Translate() + strWork, 1);

            //**************** Optional 2 shot information ****************
            strWork = "";

            if ((deviceViewModel.SelectedDevice?.DeviceConfiguration?.OptionalShotConfigurations[1]?.ShotType == ShotType.Standard)
                || (deviceViewModel.SelectedDevice?.DeviceConfiguration?.OptionalShotConfigurations[1]?.ShotType == ShotType.Turbo))
            {
                strWork = " (" + deviceViewModel.SelectedDevice?.DeviceConfiguration?.OptionalShotConfigurations[1]?.VolumeToCover + "m3 / ";

                strWork += deviceViewModel.SelectedDevice?.DeviceConfiguration?.OptionalShotConfigurations[1]?.Visibility + "cm )";
            }

            strText += CreateSystemReportLine("Optional_2", deviceViewModel.SelectedDevice?.DeviceConfiguration?.OptionalShotConfigurations[1]?.ShotType.Translate() + strWork, 1);

            return strText;
        }

        /// <summary>
        /// For each input, High prints the normally-open text; any other value, including null,
        /// prints the closed-circuit text.
        /// </summary>
        private string GetInputPolaritiesText()
        {
            string strText;

            strText = "";

            strText += Localizer.Instance["Input_polarities"].ToUpperInvariant() + ":\r\n";

            strText += "Primary:                           ";
            if (deviceViewModel.SelectedDevice?.DeviceConfiguration?.TriggerInputPolarityPrimary == Polarity.High)
                strText += Localizer.Instance["NormallyOpen_12V"] + "\r\n";
            else
                strText += Localizer.Instance["ClosedCircuit"] + "\r\n";

            strText += "Secondary:                         ";
            if (deviceViewModel.SelectedDevice?.DeviceConfiguration?.TriggerInputPolaritySecondary == Polarity.High)
                strText += Localizer.Instance["NormallyOpen_12V"] + "\r\n";
            else
                strText += Localizer.Instance["ClosedCircuit"] + "\r\n";

            strText += "Fire:                              ";
            if (deviceViewModel.SelectedDevice?.DeviceConfiguration?.TriggerInputPolarityFire == Polarity.High)
                strText += Localizer.Instance["NormallyOpen_12V"] + "\r\n";
            else
                strText += Localizer.Instance["ClosedCircuit"] + "\r\n";

            strText += "Tamper:                            ";
            if (deviceViewModel.SelectedDevice?.DeviceConfiguration?.TriggerInputPolarityTamper == Polarity.High)
                strText += Localizer.Instance["NormallyOpen_12V"] + "\r\n";
            else
                strText += Localizer.Instance["ClosedCircuit"] + "\r\n";

            strText += "AUX:                               ";
            if (deviceViewModel.SelectedDevice?.DeviceConfiguration?.TriggerInputPolarityAux == Polarity.High)
                strText += Localizer.Instance["NormallyOpen_12V"] + "\r\n";
            else
                strText += Localizer.Instance["ClosedCircuit"] + "\r\n";

            return strText;
        }
        /// <summary>
        /// The texts are fixed English and not localized. A null configuration or any unlisted mode
        /// gives "NA".
        /// </summary>
        private string GetPowerSavingText()
        {
            string strText = "";

            switch (deviceViewModel.SelectedDevice?.DeviceConfiguration?.EnergySavingMode)
            {
                case EnergySavingMode.None:
                    strText = "No";
                    break;
                case EnergySavingMode.Low:
                    strText = "Low";
                    break;
                case EnergySavingMode.Lowest:
                    strText = "Lowest";
                    break;
                default:
                    strText = "NA";
                    break;
            }

            return strText;
        }

        /// <summary>
        /// Starts with the localized "None". The first code replaces it and later codes are
        /// appended after ", ", using enum names rather than translations. Example: two codes A and
        /// B give "A, B". A non-null Errors sequence is expected, since foreach runs over it
        /// directly.
        /// </summary>
        private string GetErrorsString()
        {
            bool bFirst = false;
            string strText = "";

            strText = Localizer.Instance["None"];

            foreach (ErrorCode eError in (deviceViewModel.SelectedDevice?.Errors))
            {
                if (bFirst == true)
                {
                    strText += ", ";
                    strText += eError.ToString();
                }
                else
                {
                    strText = eError.ToString();
                }

                bFirst = true;
            }

            return strText;
        }

        /// <summary>
        /// Same building rule as GetErrorsString, applied to the Warnings sequence.
        /// </summary>
        private string GetWarningsString()
        {
            bool bFirst = false;
            string strText = "";

            strText = Localizer.Instance["None"];

            foreach (WarningCode eWarning in (deviceViewModel.SelectedDevice?.Warnings))
            {
                if (bFirst == true)
                {
                    strText += ", ";
                    strText += eWarning.ToString();
                }
                else
                {
                    strText = eWarning.ToString();
                }

                bFirst = true;
            }

            return strText;
        }

        /// <summary>
        /// Null gives "NA". Years count as 365 days with no leap days, and minutes and seconds are
        /// dropped. Example: 31,626,000 s is 1 year (31,536,000) with 90,000 left, which is 1 day
        /// (86,400) and 3,600 s, or 1 hour.
        /// </summary>
        private string GetSeconds2YearsDaysHoursString(uint? seconds)
        {
            if (seconds == null)
                return "NA";

            uint totalSecond = (uint)seconds;

            uint iYears = totalSecond / (365 * 60 * 60 * 24);
            uint iRest = totalSecond % (365 * 60 * 60 * 24);
            uint iDays = iRest / (60 * 60 * 24);

            uint iHours = (iRest % (60 * 60 * 24)) / (60 * 60);

            return $"{iYears} {Localizer.Instance["Years"]}, {iDays} {Localizer.Instance["Days"]}, {iHours} {Localizer.Instance["Hours"]}";
        }

        #endregion
    }
}

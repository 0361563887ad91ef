using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Timers;
using Timer = System.Timers.Timer;
using Avalonia.Media;
using Protect.Architecture;
using Protect.Architecture.EventArgs;
using Protect.Architecture.Managers;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.Architecture.Services;
using Protect.DesktopUI.Extensions;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels;

/// <summary>
/// Engineering diagnostic page. Displays machine status together with the
/// currently reported zero-cross diagnostics, firmware installation and reports.
/// </summary>
public class DiagnosticsViewModel : DeviceEventsViewModelBase, IDiagnosticsViewModel
{
   /// <summary>
   /// The chart coordinate space is 1000 by 180. The paddings leave a plot band from y = 8 to y =
   /// 170.
   /// </summary>
   private const int TrendSampleLimit = 180;
   private const double TrendWidth = 1000.0;
   private const double TrendHeight = 180.0;
   private const double TrendTopPadding = 8.0;
   private const double TrendBottomPadding = 10.0;

   private readonly IDeviceViewModel deviceViewModel;
   private readonly IDeviceManager deviceManager;
   private readonly ICommunicationService communicationService;
   private readonly IReportService reportService;
   private readonly List<DiagnosticTrendSample> trendSamples = new();

   private Firmware selectedFirmware;
   private IReadOnlyList<Firmware> availableFirmwares;
   private int firmwareProgress;
   private bool firmwareUpdateRunning;
   private bool firmwareUpdateCompleted;
   private bool firmwareUpdateError;
   private string firmwareServiceStatus;
   private string diagnosticReportStatus = "No diagnostic report created.";
   private string lastDiagnosticReportPath = "-";
   private string zeroCrossSimulationStatus = "Inactive.";
   private readonly Timer firmwareProgressChecker;

   /// <summary>
   /// Initializes the diagnostics view-model with the currently active device.
   /// </summary>
   /// <param name="deviceViewModel">Provides access to the selected device.</param>
   /// <param name="firmwareService">Provides the installed firmware files.</param>
   /// <param name="deviceManager">Starts firmware updates and reports their progress.</param>
   public DiagnosticsViewModel(IDeviceViewModel deviceViewModel, IFirmwareService firmwareService, IDeviceManager deviceManager, ICommunicationService communicationService, IReportService reportService) : base(typeof(DiagnosticsViewModel), deviceViewModel)
   {
      this.deviceViewModel = deviceViewModel;
      this.deviceManager = deviceManager;
      this.communicationService = communicationService;
      this.reportService = reportService;
      availableFirmwares = firmwareService.GetAvailableFirmwares();
      // With no firmware files, the selection is null, which keeps CanInstallSelectedFirmware
      // false.
      selectedFirmware = availableFirmwares.Count > 0 ? availableFirmwares[0] : null;
      firmwareServiceStatus = availableFirmwares.Count > 0
         ? "Select a firmware file and install it on the connected device."
         : "No firmware files found.";

      // The timer is one-shot. Each tick polls once and re-arms only while the transfer is still
      // in progress, so ticks never overlap and polling stops after a terminal result.
      firmwareProgressChecker = new Timer(250.0);
      firmwareProgressChecker.AutoReset = false;
      firmwareProgressChecker.Elapsed += CheckFirmwareProgress();
   }

   /// <summary>
   /// True when a device is actively connected.
   /// </summary>
   public bool DeviceConnected =>
      (deviceViewModel.SelectedDevice?.SerialNumber != null) &&
      deviceViewModel.IsConnected(deviceViewModel.SelectedDevice.SerialNumber);

   /// <summary>
   /// True when the firmware reported zero-cross diagnostics.
   /// </summary>
   public bool DiagnosticsAvailable => deviceViewModel.SelectedDevice?.ZeroCrossDiagnostics != null;

   /// <summary>
   /// Text displayed when diagnostics are unavailable.
   /// </summary>
   public string DiagnosticsUnavailableText
   {
      get
      {
         // Connection is checked first, so a disconnected unit never gets the firmware-capability
         // message.
         if (!DeviceConnected)
         {
            return "No device connected.";
         }

         return "Zero-cross diagnostics are not available from the connected firmware.";
      }
   }

   /// <summary>
   /// Human-readable machine name.
   /// </summary>
   public string MachineName => deviceViewModel.SelectedDevice?.MachineName ?? "-";

   /// <summary>
   /// Machine-provided serial number.
   /// </summary>
   public string MachineSerialNumber => deviceViewModel.SelectedDevice?.MachineSerialNumber ?? "-";

   /// <summary>
   /// PCB serial number used for device identification.
   /// </summary>
   public string PcbSerialNumber => deviceViewModel.SelectedDevice?.SerialNumber ?? "-";

   /// <summary>
   /// Firmware version currently reported by the connected device.
   /// </summary>
   public string FirmwareVersion => deviceViewModel.SelectedDevice?.FirmwareVersion?.VersionPresentation ?? "-";

   /// <summary>
   /// Current top-level operating status.
   /// </summary>
   public string MainStatus => deviceViewModel.SelectedDevice?.Status?.Translate() ?? "-";

   /// <summary>
   /// Whether fog output is active.
   /// </summary>
   public string FogStatus => deviceViewModel.SelectedDevice?.FogStatus?.Translate() ?? "-";

   /// <summary>
   /// Mains presence reported by firmware.
   /// </summary>
   public string MainsStatus => deviceViewModel.SelectedDevice?.Mains == true ? "OK" : "Missing";

   /// <summary>
   /// Service mode reported by firmware.
   /// </summary>
   public string ServiceMode => deviceViewModel.SelectedDevice?.ServiceMode == true ? "On" : "Off";

   /// <summary>
   /// Current heater temperature in degrees Celsius.
   /// </summary>
   public string HeaterTemperature
   {
      get
      {
         // A missing reading shows as "-". The HeaterPower and PumpPower getters below follow the
         // same rule.
         if (deviceViewModel.SelectedDevice?.HeaterTemperature is not { } temperature)
         {
            return "-";
         }

         // The value is formatted with the current culture to one decimal place. For example,
         // 212.46 becomes "212.5 C". The report reuses this string.
         return $"{temperature:0.0} C";
      }
   }

   /// <summary>
   /// Current heater power percentage.
   /// </summary>
   public string HeaterPower
   {
      get
      {
         if (deviceViewModel.SelectedDevice?.HeaterPower is not { } power)
         {
            return "-";
         }

         return $"{power} %";
      }
   }

   /// <summary>
   /// Current pump power percentage.
   /// </summary>
   public string PumpPower
   {
      get
      {
         if (deviceViewModel.SelectedDevice?.PumpPower is not { } power)
         {
            return "-";
         }

         return $"{power} %";
      }
   }

   /// <summary>
   /// Most recently observed zero-cross pulse count for one second.
   /// </summary>
   public string ZeroCrossLastCount => deviceViewModel.SelectedDevice?.ZeroCrossDiagnostics?.LastCountPerSecond.ToString() ?? "-";

   /// <summary>
   /// Minimum observed zero-cross pulse count for one second.
   /// </summary>
   public string ZeroCrossMinCount => deviceViewModel.SelectedDevice?.ZeroCrossDiagnostics?.MinCountPerSecond.ToString() ?? "-";

   /// <summary>
   /// Maximum observed zero-cross pulse count for one second.
   /// </summary>
   public string ZeroCrossMaxCount => deviceViewModel.SelectedDevice?.ZeroCrossDiagnostics?.MaxCountPerSecond.ToString() ?? "-";

   /// <summary>
   /// Number of observation windows that were outside the accepted range.
   /// </summary>
   public string ZeroCrossInvalidWindows => deviceViewModel.SelectedDevice?.ZeroCrossDiagnostics?.InvalidWindows.ToString() ?? "-";

   /// <summary>
   /// Total interrupt service routine entries counted by the firmware.
   /// </summary>
   public string ZeroCrossTotalCount => deviceViewModel.SelectedDevice?.ZeroCrossDiagnostics?.TotalCount.ToString() ?? "-";

   /// <summary>
   /// Current zero-cross stability as interpreted by the firmware.
   /// </summary>
   public string ZeroCrossStable => deviceViewModel.SelectedDevice?.ZeroCrossDiagnostics?.Stable == true ? "Stable" : "Unstable";

   /// <summary>
   /// Machine-specific Triac turn-off compensation in timer ticks.
   /// </summary>
   public string ZeroCrossTriacOffDelay => deviceViewModel.SelectedDevice?.ZeroCrossDiagnostics?.TriacOffDelayTicks.ToString() ?? "-";

   /// <summary>
   /// True when the connected firmware exposes zero-cross simulation.
   /// </summary>
   public bool ZeroCrossSimulationSupported => IsFirmwareAtLeast(1, 17, 1);

   /// <summary>
   /// True while a firmware-owned simulation profile is active.
   /// </summary>
   public bool ZeroCrossSimulationActive => deviceViewModel.SelectedDevice?.ZeroCrossDiagnostics?.SimulationActive == true;

   /// <summary>
   /// Human-readable name of the active simulation profile.
   /// </summary>
   public string ZeroCrossSimulationProfile => GetSimulationProfileName(deviceViewModel.SelectedDevice?.ZeroCrossDiagnostics?.SimulationProfile ?? 0);

   /// <summary>
   /// Remaining duration of the active firmware-owned simulation.
   /// </summary>
   public string ZeroCrossSimulationRemaining =>
      ZeroCrossSimulationActive
         ? $"{deviceViewModel.SelectedDevice?.ZeroCrossDiagnostics?.SimulationRemainingSeconds} s"
         : "-";

   /// <summary>
   /// Current status of the zero-cross simulation.
   /// </summary>
   public string ZeroCrossSimulationStatus =>
      ZeroCrossSimulationActive
         ? ZeroCrossSimulationProfile + ". Heater output locked OFF. " + ZeroCrossSimulationRemaining + " remaining."
         : zeroCrossSimulationStatus;

   /// <summary>
   /// True when the firmware is in Service Mode and no simulation is running.
   /// </summary>
   public bool CanStartZeroCrossSimulation =>
      DeviceConnected &&
      DiagnosticsAvailable &&
      ZeroCrossSimulationSupported &&
      deviceViewModel.SelectedDevice?.ServiceMode == true &&
      !ZeroCrossSimulationActive;

   /// <summary>
   /// True when an active firmware-owned simulation can be stopped.
   /// </summary>
   public bool CanStopZeroCrossSimulation => DeviceConnected && ZeroCrossSimulationActive;

   /// <summary>
   /// Current number of retained in-memory diagnostic samples.
   /// </summary>
   public string TrendSampleCount
   {
      get
      {
         // The singular is used only for exactly one sample, so 0 shows as "0 samples".
         var sampleText = trendSamples.Count == 1 ? "sample" : "samples";
         return $"{trendSamples.Count} {sampleText}";
      }
   }

   /// <summary>
   /// Heater temperature polyline in UI coordinates.
   /// </summary>
   public Geometry HeaterTemperatureTrendGeometry => BuildTrendGeometry(sample => sample.HeaterTemperature, 0, 400);

   /// <summary>
   /// Heater power polyline in UI coordinates.
   /// </summary>
   public Geometry HeaterPowerTrendGeometry => BuildTrendGeometry(sample => sample.HeaterPower, 0, 100);

   /// <summary>
   /// Pump power polyline in UI coordinates.
   /// </summary>
   public Geometry PumpPowerTrendGeometry => BuildTrendGeometry(sample => sample.PumpPower, 0, 100);

   /// <summary>
   /// Zero-cross pulse count polyline in UI coordinates.
   /// </summary>
   public Geometry ZeroCrossTrendGeometry => BuildTrendGeometry(sample => sample.ZeroCrossCount, 0, 80);

   /// <summary>
   /// Firmware files available for manual installation.
   /// </summary>
   public IReadOnlyList<Firmware> AvailableFirmwares
   {
      get => availableFirmwares;
      private set => this.RaiseAndSetIfChanged(ref availableFirmwares, value);
   }

   /// <summary>
   /// Currently selected firmware file.
   /// </summary>
   public Firmware SelectedFirmware
   {
      get => selectedFirmware;
      set
      {
         // The derived firmware properties read SelectedFirmware, so they are raised by hand after
         // every change.
         this.RaiseAndSetIfChanged(ref selectedFirmware, value);
         this.RaisePropertyChanged(nameof(SelectedFirmwareVersion));
         this.RaisePropertyChanged(nameof(SelectedFirmwarePath));
         this.RaisePropertyChanged(nameof(SelectedFirmwareFileName));
      }
   }

   /// <summary>
   /// Firmware version of the selected firmware file.
   /// </summary>
   public string SelectedFirmwareVersion => SelectedFirmware?.FirmwareVersion.VersionPresentation ?? "-";

   /// <summary>
   /// Path of the selected firmware file.
   /// </summary>
   public string SelectedFirmwarePath => SelectedFirmware?.FirmwarePath ?? "-";

   /// <summary>
   /// File name only, for compact firmware monitoring display.
   /// </summary>
   public string SelectedFirmwareFileName => SelectedFirmware != null
      ? Path.GetFileName(SelectedFirmware.FirmwarePath)
      : "-";

   /// <summary>
   /// Current reported transfer progress from 0 to 100.
   /// </summary>
   public int FirmwareProgress
   {
      get => firmwareProgress;
      private set => this.RaiseAndSetIfChanged(ref firmwareProgress, value);
   }

   /// <summary>
   /// True while the firmware transfer is running.
   /// </summary>
   public bool FirmwareUpdateRunning
   {
      get => firmwareUpdateRunning;
      private set
      {
         this.RaiseAndSetIfChanged(ref firmwareUpdateRunning, value);
         // CanInstallSelectedFirmware reads this flag, so the flag's change is passed on to it.
         this.RaisePropertyChanged(nameof(CanInstallSelectedFirmware));
      }
   }

   /// <summary>
   /// True after completion or failure was reported.
   /// </summary>
   public bool FirmwareUpdateCompleted
   {
      get => firmwareUpdateCompleted;
      private set => this.RaiseAndSetIfChanged(ref firmwareUpdateCompleted, value);
   }

   /// <summary>
   /// True when a firmware-transfer failure was reported.
   /// </summary>
   public bool FirmwareUpdateError
   {
      get => firmwareUpdateError;
      private set => this.RaiseAndSetIfChanged(ref firmwareUpdateError, value);
   }

   /// <summary>
   /// Human-readable firmware-transfer state.
   /// </summary>
   public string FirmwareServiceStatus
   {
      get => firmwareServiceStatus;
      private set => this.RaiseAndSetIfChanged(ref firmwareServiceStatus, value);
   }

   /// <summary>
   /// Status of the most recent diagnostic snapshot file.
   /// </summary>
   public string DiagnosticReportStatus
   {
      get => diagnosticReportStatus;
      private set => this.RaiseAndSetIfChanged(ref diagnosticReportStatus, value);
   }

   /// <summary>
   /// Path of the most recent Markdown report.
   /// </summary>
   public string LastDiagnosticReportPath
   {
      get => lastDiagnosticReportPath;
      private set => this.RaiseAndSetIfChanged(ref lastDiagnosticReportPath, value);
   }

   /// <summary>
   /// True when the device is connected and no transfer is currently active.
   /// </summary>
   public bool CanInstallSelectedFirmware =>
      DeviceConnected &&
      SelectedFirmware != null &&
      !FirmwareUpdateRunning;

   /// <summary>
   /// True when the connected device has state that should be saved in a report.
   /// </summary>
   public bool CanCreateDiagnosticReport => DeviceConnected;

   public void StartStable50HzSimulation()
   {
      StartZeroCrossSimulation(1, "Stable 50 Hz");
   }

   public void StartStable60HzSimulation()
   {
      StartZeroCrossSimulation(2, "Stable 60 Hz");
   }

   public void StartJitter60HzSimulation()
   {
      StartZeroCrossSimulation(3, "60 Hz jitter");
   }

   public void StartDropoutRecoverySimulation()
   {
      StartZeroCrossSimulation(4, "60 Hz dropout and recovery");
   }

   public void StopZeroCrossSimulation()
   {
      if (!CanStopZeroCrossSimulation)
      {
         return;
      }

      // This text is shown only while no simulation is reported active. While one is active,
      // ZeroCrossSimulationStatus builds its text from the device state instead.
      zeroCrossSimulationStatus = communicationService.SetZeroCrossSimulation(0, 0)
         ? "Stop command sent."
         : "Could not send the stop command.";
      RaiseZeroCrossSimulationProperties();
   }

   /// <inheritdoc />
   protected override void OnDeviceChanged(object sender, DeviceEventArgs e)
   {
      // Clearing on a device change keeps readings from the previous unit out of the new unit's
      // trend and report. The list is then seeded with the new device's current state.
      trendSamples.Clear();
      AddTrendSample();
      RaiseZeroCrossSimulationProperties();
      base.OnDeviceChanged(sender, e);
   }

   /// <inheritdoc />
   protected override void OnDeviceUpdated(object sender, DeviceEventArgs e)
   {
      AddTrendSample();
      RaiseZeroCrossSimulationProperties();
      base.OnDeviceUpdated(sender, e);
   }

   /// <inheritdoc />
   protected override void OnDeviceDisconnected(object sender, System.EventArgs e)
   {
      // On disconnect, the trend is emptied and the simulation text returns to its initial value,
      // so nothing from the old session remains on screen.
      trendSamples.Clear();
      zeroCrossSimulationStatus = "Inactive.";
      RaiseZeroCrossSimulationProperties();
      base.OnDeviceDisconnected(sender, e);
   }

   /// <summary>
   /// Clears the in-memory diagnostic trend and seeds it from the current device state.
   /// </summary>
   public void ResetTrend()
   {
      // The trend is reseeded from the current state, so a connected device shows one point
      // immediately after the reset.
      trendSamples.Clear();
      AddTrendSample();
      RaiseTrendProperties();
   }

   /// <summary>
   /// Saves the selected device's current diagnostic view as a UTF-8 Markdown snapshot.
   /// </summary>
   public void CreateDiagnosticReport()
   {
      // Both checks are needed. The serial number names the folder, and the report content is only
      // meaningful for a connected unit.
      if (deviceViewModel.SelectedDevice?.SerialNumber is null || !DeviceConnected)
      {
         DiagnosticReportStatus = "No connected device to report.";
         return;
      }

      try
      {
         var reportTime = DateTimeOffset.Now;
         // The serial number is sanitized before it becomes a folder name. Path separators in it
         // are replaced with underscores, so it always forms a single folder level under the
         // reports directory. For example, "AB/12" becomes "AB_12".
         var deviceFolder = Path.Combine(reportService.ReportsDirPath, SanitizePathPart(deviceViewModel.SelectedDevice.SerialNumber));
         Directory.CreateDirectory(deviceFolder);

         // The file name uses UTC with a Z suffix and no colons, so it is valid on Windows and
         // sorts chronologically whatever the local offset. It has one-second resolution, so a
         // second report written within the same second replaces the first.
         var fileName = reportTime.UtcDateTime.ToString("yyyy-MM-dd HHmmssZ", CultureInfo.InvariantCulture) + "_Diagnostics.md";
         var reportPath = Path.Combine(deviceFolder, fileName);
         File.WriteAllText(reportPath, BuildDiagnosticReport(deviceViewModel.SelectedDevice, reportTime), Encoding.UTF8);

         LastDiagnosticReportPath = reportPath;
         DiagnosticReportStatus = "Diagnostic report created: " + fileName;
      }
      catch (Exception exc)
      {
         DiagnosticReportStatus = "Diagnostic report failed: " + exc.Message;
      }
   }

   /// <summary>
   /// Opens the folder used for diagnostic snapshots.
   /// </summary>
   public void OpenDiagnosticReportFolder()
   {
      var folderPath = deviceViewModel.SelectedDevice?.SerialNumber is { } serialNumber
         ? Path.Combine(reportService.ReportsDirPath, SanitizePathPart(serialNumber))
         : reportService.ReportsDirPath;

      // The folder is created first, so Explorer always opens an existing directory. Without a
      // selected serial number, the reports root is opened instead.
      Directory.CreateDirectory(folderPath);
      Process.Start("explorer.exe", folderPath);
   }

   /// <summary>
   /// Starts a manual firmware update of the currently connected device.
   /// </summary>
   public void InstallSelectedFirmware()
   {
      // The guard stops a second click from starting another transfer while one is running. With
      // an empty firmware list, SelectedFirmware is null and nothing starts.
      if (!CanInstallSelectedFirmware || SelectedFirmware == null)
      {
         return;
      }

      // The state is reset before the transfer starts. This disables the install action through
      // CanInstallSelectedFirmware and clears the result of any previous run.
      FirmwareUpdateRunning = true;
      FirmwareUpdateCompleted = false;
      FirmwareUpdateError = false;
      FirmwareProgress = 0;
      FirmwareServiceStatus = "Installing firmware " + SelectedFirmwareVersion + "...";

      try
      {
         deviceManager.UpdateFirmware(SelectedFirmware.FirmwarePath);
         // Polling starts only after UpdateFirmware returns without throwing. A throw skips the
         // timer and goes straight to the failure state below.
         firmwareProgressChecker.Start();
      }
      catch
      {
         FirmwareUpdateRunning = false;
         FirmwareUpdateCompleted = true;
         FirmwareUpdateError = true;
         FirmwareServiceStatus = "Firmware update failed to start.";
      }
   }

   /// <summary>
   /// The caller passes the selected device. The labelled values come from this view-model's
   /// properties, which read that same device.
   /// </summary>
   private string BuildDiagnosticReport(Device device, DateTimeOffset reportTime)
   {
      var builder = new StringBuilder();
      builder.AppendLine("# IntelliSuite2 Diagnostic Report");
      builder.AppendLine();
      // The Created line uses local time with its offset, while the file name uses UTC.
      builder.AppendLine($"Created: {reportTime:yyyy-MM-dd HH:mm:ss zzz}");
      builder.AppendLine();
      builder.AppendLine("## Device");
      AppendReportLine(builder, "Machine", MachineName);
      AppendReportLine(builder, "Machine SN", MachineSerialNumber);
      AppendReportLine(builder, "PCB SN", PcbSerialNumber);
      AppendReportLine(builder, "Firmware", FirmwareVersion);
      AppendReportLine(builder, "Main status", MainStatus);
      AppendReportLine(builder, "Fog status", FogStatus);
      AppendReportLine(builder, "Service mode", ServiceMode);
      AppendReportLine(builder, "Mains", MainsStatus);
      AppendReportLine(builder, "Configured nominal mains", FormatNominalMainsVoltage(device.NominalMainsVoltage));
      builder.AppendLine();
      builder.AppendLine("## Heater And Pump");
      AppendReportLine(builder, "Heater temperature", HeaterTemperature);
      AppendReportLine(builder, "Heater power", HeaterPower);
      AppendReportLine(builder, "Pump power", PumpPower);
      builder.AppendLine();
      builder.AppendLine("## Heater Thermal Margin");
      AppendHeaterThermalDiagnostics(builder, device);
      builder.AppendLine();
      builder.AppendLine("## Zero Cross");
      AppendReportLine(builder, "Status", ZeroCrossStable);
      AppendReportLine(builder, "Last count / second", ZeroCrossLastCount);
      AppendReportLine(builder, "Minimum", ZeroCrossMinCount);
      AppendReportLine(builder, "Maximum", ZeroCrossMaxCount);
      AppendReportLine(builder, "Invalid windows", ZeroCrossInvalidWindows);
      AppendReportLine(builder, "Total IRQ count", ZeroCrossTotalCount);
      AppendReportLine(builder, "Triac off delay ticks", ZeroCrossTriacOffDelay);
      AppendReportLine(builder, "Simulation supported", ZeroCrossSimulationSupported ? "Yes" : "No");
      AppendReportLine(builder, "Simulation active", ZeroCrossSimulationActive ? "Yes" : "No");
      AppendReportLine(builder, "Simulation profile", ZeroCrossSimulationProfile);
      AppendReportLine(builder, "Simulation remaining", ZeroCrossSimulationRemaining);
      builder.AppendLine();
      builder.AppendLine("## Report Scope");
      AppendReportLine(builder, "Snapshot", "Values are the current device state at the time this report was created.");
      AppendReportLine(builder, "Nominal mains", "Configured machine value, not a measurement of the local AC supply.");
      AppendReportLine(builder, "Historical faults", "Only errors and warnings currently reported by the connected machine are included.");
      builder.AppendLine();
      builder.AppendLine("## Errors And Warnings");
      // An empty list prints "None". Otherwise each entry's ToString output is joined with commas.
      AppendReportLine(builder, "Errors", device.Errors.Count == 0 ? "None" : string.Join(", ", device.Errors.Select(error => error.ToString())));
      AppendReportLine(builder, "Warnings", device.Warnings.Count == 0 ? "None" : string.Join(", ", device.Warnings.Select(warning => warning.ToString())));
      builder.AppendLine();
      builder.AppendLine("## Trend Samples");
      // This header's column order must match the order of the values joined for each sample
      // below.
      builder.AppendLine("Timestamp,HeaterTemperatureC,HeaterPowerPct,PumpPowerPct,ZeroCrossCountPerSecond");
      foreach (var sample in trendSamples)
      {
         builder.AppendLine(string.Join(",",
             sample.Timestamp.ToString("yyyy-MM-dd HH:mm:ss.fff zzz", CultureInfo.InvariantCulture),
             FormatReportValue(sample.HeaterTemperature),
             FormatReportValue(sample.HeaterPower),
             FormatReportValue(sample.PumpPower),
             FormatReportValue(sample.ZeroCrossCount)));
      }

      return builder.ToString();
   }

   /// <summary>
   /// The profile numbers passed in by the public start methods must stay in step with
   /// GetSimulationProfileName. The stop command sends profile 0, which that method shows as
   /// "Inactive".
   /// </summary>
   private void StartZeroCrossSimulation(byte profile, string profileName)
   {
      if (!CanStartZeroCrossSimulation)
      {
         // When the firmware supports simulation, this message points the user to Service Mode as
         // the missing precondition.
         zeroCrossSimulationStatus = ZeroCrossSimulationSupported
            ? "Enter Service Mode before starting a simulation."
            : "Requires firmware 1.17.1 or newer.";
         RaiseZeroCrossSimulationProperties();
         return;
      }

      // The status text only records whether the command could be sent. Whether a simulation is
      // actually active comes from later device reports through ZeroCrossSimulationActive.
      zeroCrossSimulationStatus = communicationService.SetZeroCrossSimulation(profile, 0x0F)
         ? "Start command sent: " + profileName + "."
         : "Could not send the start command.";
      RaiseZeroCrossSimulationProperties();
   }

   /// <summary>
   /// "At least" includes equality, so 1.17.1 itself qualifies. An unknown firmware version counts
   /// as not supported.
   /// </summary>
   private bool IsFirmwareAtLeast(int major, int minor, int build)
   {
      var firmware = deviceViewModel.SelectedDevice?.FirmwareVersion;
      return firmware is not null && !firmware.IsOlderThan(new FirmwareVersion(major, minor, build));
   }

   /// <summary>
   /// Any value outside 1..4, including 0, reads as "Inactive".
   /// </summary>
   private static string GetSimulationProfileName(byte profile) =>
      profile switch
      {
         1 => "Stable 50 Hz",
         2 => "Stable 60 Hz",
         3 => "60 Hz jitter",
         4 => "60 Hz dropout and recovery",
         _ => "Inactive"
      };

   private void RaiseZeroCrossSimulationProperties()
   {
      this.RaisePropertyChanged(nameof(ZeroCrossTriacOffDelay));
      this.RaisePropertyChanged(nameof(ZeroCrossSimulationSupported));
      this.RaisePropertyChanged(nameof(ZeroCrossSimulationActive));
      this.RaisePropertyChanged(nameof(ZeroCrossSimulationProfile));
      this.RaisePropertyChanged(nameof(ZeroCrossSimulationRemaining));
      this.RaisePropertyChanged(nameof(ZeroCrossSimulationStatus));
      this.RaisePropertyChanged(nameof(CanStartZeroCrossSimulation));
      this.RaisePropertyChanged(nameof(CanStopZeroCrossSimulation));
   }

   private void AddTrendSample()
   {
      var device = deviceViewModel.SelectedDevice;
      // No sample is recorded without a connected device, so the trend only holds readings from a
      // connected unit.
      if (device is null || !DeviceConnected)
      {
         return;
      }

      // The zero-cross value is null when the firmware reports no zero-cross diagnostics. That
      // reading then appears as a gap in its chart.
      trendSamples.Add(new DiagnosticTrendSample(
          DateTimeOffset.Now,
          device.HeaterTemperature,
          device.HeaterPower,
          device.PumpPower,
          device.ZeroCrossDiagnostics?.LastCountPerSecond));

      // Samples are added one at a time, so removing the oldest keeps the list at no more than 180
      // entries. The oldest entry is at index 0.
      if (trendSamples.Count > TrendSampleLimit)
      {
         trendSamples.RemoveAt(0);
      }
   }

   /// <summary>
   /// This builds an unfilled polyline from the retained samples using the given value range. With
   /// no samples, it returns an empty geometry.
   /// </summary>
   private Geometry BuildTrendGeometry(Func<DiagnosticTrendSample, double?> valueSelector, double minimum, double maximum)
   {
      var geometry = new StreamGeometry();
      using var context = geometry.Open();
      var figureStarted = false;

      for (var index = 0; index < trendSamples.Count; index++)
      {
         var value = valueSelector(trendSamples[index]);
         // A missing reading ends the current figure, and the next present value begins a new one.
         // Gaps therefore show as breaks in the line instead of being bridged. The index still
         // advances, so later points keep their time slot.
         if (value is null)
         {
            figureStarted = false;
            continue;
         }

         var point = BuildTrendPoint(index, trendSamples.Count, value.Value, minimum, maximum);
         if (!figureStarted)
         {
            context.BeginFigure(point, isFilled: false);
            figureStarted = true;
         }
         else
         {
            context.LineTo(point);
         }
      }

      return geometry;
   }

   /// <summary>
   /// This maps one sample to chart coordinates. X spreads the samples evenly across 0..1000. For
   /// example, with 180 samples, index 90 gives 90 * 1000 / 179 ≈ 502.8, and a single sample sits
   /// at x = 0. Y is inverted so larger values sit higher.
   /// </summary>
   private static Avalonia.Point BuildTrendPoint(int index, int sampleCount, double value, double minimum, double maximum)
   {
      var x = sampleCount <= 1 ? 0.0 : index * TrendWidth / (sampleCount - 1);
      // Out-of-range values are clamped to the edges. For example, 450 C on the 0..400 heater
      // scale draws at the top, y = 8. The maximum must be greater than the minimum, or the
      // division below has a zero divisor.
      var clampedValue = Math.Max(minimum, Math.Min(maximum, value));
      var normalizedValue = (clampedValue - minimum) / (maximum - minimum);
      // The plot height is 180 - 8 - 10 = 162. For example, 100 C on 0..400 normalizes to 0.25, so
      // y = 8 + 0.75 * 162 = 129.5.
      var plotHeight = TrendHeight - TrendTopPadding - TrendBottomPadding;
      var y = TrendTopPadding + (1.0 - normalizedValue) * plotHeight;
      return new Avalonia.Point(x, y);
   }

   private void RaiseTrendProperties()
   {
      this.RaisePropertyChanged(nameof(TrendSampleCount));
      this.RaisePropertyChanged(nameof(HeaterTemperatureTrendGeometry));
      this.RaisePropertyChanged(nameof(HeaterPowerTrendGeometry));
      this.RaisePropertyChanged(nameof(PumpPowerTrendGeometry));
      this.RaisePropertyChanged(nameof(ZeroCrossTrendGeometry));
   }

   private static void AppendReportLine(StringBuilder builder, string label, string value)
   {
      builder.AppendLine($"- {label}: {value}");
   }

   private static void AppendHeaterThermalDiagnostics(StringBuilder builder, Device device)
   {
      var diagnostics = device.HeaterThermalDiagnostics;
      if (diagnostics is null)
      {
         AppendReportLine(builder, "Availability", "Not reported by the connected firmware.");
         return;
      }

      AppendReportLine(builder, "Last 60-second temperature rise", $"{diagnostics.LastTemperatureRiseCelsiusPerMinute:0.0} C/min");
      AppendReportLine(builder, "Heater power during measurement", $"{diagnostics.HeaterPowerPercent} %");
      AppendReportLine(builder, "Measurement valid", diagnostics.LastMeasurementValid ? "Yes" : "No");
      AppendReportLine(builder, "Slow-heat retries", $"{diagnostics.SlowHeatRetryCount} / {diagnostics.SlowHeatRetryMaximum}");
      AppendReportLine(builder, "Measurement sequence", diagnostics.MeasurementSequence.ToString(CultureInfo.InvariantCulture));
      AppendReportLine(builder, "Applicable E6 threshold", GetE6Threshold(device.NominalMainsVoltage));
   }

   private static string FormatNominalMainsVoltage(byte? nominalMainsVoltage)
   {
      // The "is > 0" pattern is false for null, so both null and 0 print "Not reported".
      return nominalMainsVoltage is > 0
          ? $"{nominalMainsVoltage} VAC"
          : "Not reported";
   }

   /// <summary>
   /// This picks the E6 threshold from the configured nominal mains voltage. Values of 130 or
   /// below, for example 120, count as a low-voltage machine. Higher values, for example 230, use
   /// the other threshold. Null or 0 means the voltage was not reported.
   /// </summary>
   private static string GetE6Threshold(byte? nominalMainsVoltage)
   {
      if (nominalMainsVoltage is null or 0)
      {
         return "Unknown because the configured nominal mains voltage was not reported";
      }

      return nominalMainsVoltage <= 130
          ? "1.9 C/min (low-voltage machine)"
          : "4.0 C/min";
   }

   /// <summary>
   /// Invariant formatting keeps the decimal point a period, so comma-separated columns stay
   /// aligned in any culture. For example, 12.34567 becomes "12.346" and 21.5 stays "21.5". A null
   /// value becomes an empty field.
   /// </summary>
   private static string FormatReportValue(double? value)
   {
      return value?.ToString("0.###", CultureInfo.InvariantCulture) ?? string.Empty;
   }

   private static string SanitizePathPart(string value)
   {
      foreach (var invalidCharacter in Path.GetInvalidFileNameChars())
      {
         value = value.Replace(invalidCharacter, '_');
      }

      return value;
   }

   /// <summary>
   /// The poll handler has three outcomes. A progress of -1 marks the transfer as failed, 100 marks
   /// it as installed, and any other value re-arms the 250 ms timer for another poll. It runs on
   /// the UI thread, where the bound properties change.
   /// </summary>
   private ElapsedEventHandler CheckFirmwareProgress()
   {
      return (_, _) => Avalonia.Threading.Dispatcher.UIThread.Post(() =>
      {
         try
         {
            var progress = deviceManager.GetUpdateProgress();
            // A progress of -1 is the failure signal. The timer is not restarted, so polling ends
            // here.
            if (progress == -1)
            {
               FirmwareUpdateRunning = false;
               FirmwareUpdateCompleted = true;
               FirmwareUpdateError = true;
               FirmwareServiceStatus = "Firmware update failed.";
               return;
            }

            FirmwareProgress = progress;
            if (FirmwareProgress == 100)
            {
               FirmwareUpdateRunning = false;
               FirmwareUpdateCompleted = true;
               FirmwareServiceStatus = "Firmware " + SelectedFirmwareVersion + " installed. Reconnect may be required before the new version is shown.";
            }
            else
            {
               // Progress between 0 and 99 re-arms the timer. If the progress stays there, polling
               // continues every 250 ms with no limit.
               firmwareProgressChecker.Start();
            }
         }
         catch
         {
            // Any exception from the progress query is reported as a failure. The timer is not
            // re-armed, so polling stops.
            FirmwareUpdateRunning = false;
            FirmwareUpdateCompleted = true;
            FirmwareUpdateError = true;
            FirmwareServiceStatus = "Firmware update failed.";
         }
      });
   }

   /// <summary>
   /// This class holds one immutable trend sample. Readings are nullable so that values a device
   /// did not report appear as gaps, not zeros.
   /// </summary>
   private sealed class DiagnosticTrendSample
   {
      /// <summary>
      /// Initializes one immutable UI trend sample.
      /// </summary>
      public DiagnosticTrendSample(DateTimeOffset timestamp, double? heaterTemperature, double? heaterPower, double? pumpPower, double? zeroCrossCount)
      {
         Timestamp = timestamp;
         HeaterTemperature = heaterTemperature;
         HeaterPower = heaterPower;
         PumpPower = pumpPower;
         ZeroCrossCount = zeroCrossCount;
      }

      /// <summary>
      /// Local time when this sample was captured.
      /// </summary>
      public DateTimeOffset Timestamp { get; }

      /// <summary>
      /// Heater temperature in degrees Celsius.
      /// </summary>
      public double? HeaterTemperature { get; }

      /// <summary>
      /// Heater power percentage from 0 to 100.
      /// </summary>
      public double? HeaterPower { get; }

      /// <summary>
      /// Pump power percentage from 0 to 100.
      /// </summary>
      public double? PumpPower { get; }

      /// <summary>
      /// Zero-cross pulse count per second.
      /// </summary>
      public double? ZeroCrossCount { get; }
   }
}

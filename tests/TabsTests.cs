/*
 * Headless UI tests that drive the desktop app's view models through the app's service container.
 * TabsTests runs each check inside AppStartTests.InApp with its own data folder. DashboardTests
 * shares the GuideTests.Program collection fixture, whose WritesTo and State report what the
 * device script received. Programs the app launches for folders, viewers and mail are found
 * through PATH, which UseStubs points at stubs/bin first, and their calls go to a log that
 * AssertStubCalled polls. Work that view models post to the UI thread runs only when a test pumps
 * the dispatcher with RunJobs, so most steps call it before asserting.
 */
using System.Diagnostics;
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Threading;
using Microsoft.Extensions.DependencyInjection;
using Protect.Architecture.Managers;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.Architecture.Services;
using Protect.DesktopUI;
using Protect.DesktopUI.ViewModels;
using Protect.DesktopUI.ViewModels.Components;
using Protect.DesktopUI.ViewModels.DeviceViewModels;
using Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceReadingViewModels;
using Protect.DesktopUI.ViewModels.Dialogs;
using Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;
using Protect.DesktopUI.ViewModels.Templates;
using Protect.Infrastructure.Services;
using DialogHost = DialogHostAvalonia.DialogHost;
using Xunit;

namespace Protect.Tests;

/// <summary>
/// Log, reports and diagnostics tabs through the view models the App container joins.
/// </summary>
public class TabsTests
{
    /// <summary>
    /// Also serves as the data home of the app started by InApp, so the device logs land under it.
    /// </summary>
    private readonly string dataHome = Directory.CreateTempSubdirectory("protect-tabs").FullName;
    private readonly string stubLog;

    /// <summary>
    /// Each test instance reroutes PATH and the call log before any app starts.
    /// </summary>
    public TabsTests() => stubLog = UseStubs(dataHome);

    /// <summary>
    /// Folder, viewer and mail requests go to the stand-ins in stubs/bin, which record them in the
    /// returned log.
    /// </summary>
    public static string UseStubs(string folder)
    {
        string log = Path.Combine(folder, "stub-calls.log");
        string bin = Path.Combine(GuideTests.Program.Root, "stubs", "bin");
        // The prefix check keeps repeated calls, one per test instance, from adding the folder
        // again. The ':' separator follows the Unix PATH format.
        if (!Environment.GetEnvironmentVariable("PATH")!.StartsWith(bin))
            Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
        // The variable is process-wide, so the most recent call decides which log the programs
        // write to.
        Environment.SetEnvironmentVariable("PROTECT_STUB_LOG", log);
        return log;
    }

    [Fact]
    public async Task Reports_tab_lists_the_selected_devices_reports_shows_one_and_opens_the_folder()
    {
        string reportsDir = await InApp(services =>
        {
            var reportService = services.GetRequiredService<IReportService>();
            // Under a culture whose calendar is not the Gregorian one the name keeps the Gregorian date.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            // The Thai culture defaults to the Buddhist calendar, where 2024 prints as 2567. The
            // expected name keeps 2024, with the UTC time written as HHmmss and a Z suffix.
            string reportPath = reportService.GenerateReportFilePath(ReportType.Service, new DateTime(2024, 5, 1, 12, 30, 0, DateTimeKind.Utc), "SN-R1");
            // Restored right after the call, so the rest of the test runs under the original
            // culture.
            CultureInfo.CurrentCulture = culture;
            Assert.Equal(Path.Combine(reportService.ReportsDirPath, "SN-R1", "2024-05-01 123000Z_Service.pdf"), reportPath);
            string otherDevice = reportService.GenerateReportFilePath(ReportType.Installation, DateTime.UtcNow, "SN-R2");
            // Three files are created: the SN-R1 service report, a report for another device, and
            // a notes.pdf beside the first whose name does not follow the report pattern. Only the
            // first must be listed.
            foreach (string path in new[] { reportPath, otherDevice, Path.Combine(Path.GetDirectoryName(reportPath)!, "notes.pdf") })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                File.WriteAllText(path, "%PDF-1.4");
            }
            var reports = (ReportsViewModel)TabBar(services).ReportsViewModel;
            // Selecting SN-R1 is what makes the tab load that device's reports.
            Select(services, new Device("SN-R1"));
            ReportTemplate report = Assert.Single(reports.Items);
            Assert.Equal("Service", report.Title);
            // ShowBrowserView opens the report in the in-app viewer, and BrowserGoBack hides the
            // viewer again.
            report.ShowBrowserView();
            Assert.True(reports.BrowserViewVisible);
            Assert.Equal(reportPath, reports.CurrentBrowserPath);
            reports.BrowserGoBack();
            Assert.False(reports.BrowserViewVisible);
            // The folder request launches explorer.exe from PATH, and the check after InApp looks
            // for that line in the call log.
            reports.OpenReportsDirectory();
            return Path.GetDirectoryName(reportPath)!;
        });
        AssertStubCalled("explorer.exe " + reportsDir);
    }

    [Fact]
    public async Task Log_tab_shows_severities_filters_and_mails_the_devices_log_file()
    {
        // Log types 1 to 3 are expected as Normal, Warning and Error, and type 0 is left out of
        // the list.
        var device = new Device("SN-L1") { Logs = [new DeviceLog { LogType = 1, LogText = "Power up" },
            new DeviceLog { LogType = 2, LogText = "Battery low (W3)" }, new DeviceLog { LogType = 3, LogText = "Heater too slow (E6)" },
            new DeviceLog { LogType = 0, LogText = "not an event" }] };
        string logDir = await InApp(services =>
        {
            var log = (LogViewModel)TabBar(services).LogViewModel;
            Select(services, device);
            Assert.Equal(new[] { LogSeverity.Normal, LogSeverity.Warning, LogSeverity.Error }, log.Logs.Select(x => x.Severity));
            // The filter drops the Normal entry and keeps warnings and errors in their original
            // order.
            log.ShowWarningsAndErrorsOnly = true;
            Assert.Equal(new[] { "Battery low (W3)", "Heater too slow (E6)" }, log.Logs.Select(x => x.Text));
            log.OpenLogDirectory();
            log.MailLog();
            // The log folder is returned from inside InApp so it can be compared after the app has
            // closed.
            return services.GetRequiredService<Protect.Architecture.Handlers.IDeviceLogHandler>().LogDirPath;
        });
        // The device's log file is set up inside Logs/devices of the user data folder.
        string logFile = Path.Combine(dataHome, "Protect.DesktopUI", "Logs", "devices", "SN-L1.txt");
        Assert.Equal(Path.GetDirectoryName(logFile), logDir);
        // Selecting the device is expected to create its log file even though nothing else writes
        // to it here.
        Assert.True(File.Exists(logFile));
        AssertStubCalled("explorer.exe " + logDir);
        // The mail request attaches the device's own log file, not the folder.
        AssertStubCalled("xdg-email --attach " + logFile);
    }

    [Fact]
    public async Task Diagnostics_tab_unlocks_after_five_ctrl_alt_clicks_and_code_11590()
    {
        await InApp(services =>
        {
            var main = services.GetRequiredService<MainWindowViewModel>();
            var tabs = TabBar(services);
            // The bottom bar view is built directly and placed inside a DialogHost, so the unlock
            // dialog has a host to open in.
            var bottomBar = new Protect.DesktopUI.Views.BottomBarView { DataContext = main.BottomBarViewModel };
            var window = new Window { Content = new DialogHost { Content = bottomBar } };
            window.Show();
            Dispatcher.UIThread.RunJobs();
            // The click point sits 4 pixels inside the unlock button and is translated into window
            // coordinates for the headless mouse events.
            Point at = bottomBar.FindControl<Button>("DiagnosticsUnlockButton")!.TranslatePoint(new Point(4, 4), window)!.Value;
            void CtrlAltClick()
            {
                window.MouseDown(at, MouseButton.Left, RawInputModifiers.Control | RawInputModifiers.Alt);
                window.MouseUp(at, MouseButton.Left, RawInputModifiers.Control | RawInputModifiers.Alt);
                Dispatcher.UIThread.RunJobs();
            }
            // Four Ctrl+Alt clicks must not open a dialog; only the fifth does.
            for (int i = 0; i < 4; i++)
                CtrlAltClick();
            // GetDialogSession(null) looks up the DialogHost that has no identifier.
            Assert.Null(DialogHost.GetDialogSession(null));
            CtrlAltClick();
            var dialog = (DiagnosticsUnlockDialogViewModel)DialogHost.GetDialogSession(null)!.Content!;
            // A wrong code must show the error text and leave the tab locked.
            dialog.Code = "11591";
            dialog.Unlock();
            Dispatcher.UIThread.RunJobs();
            Assert.Equal("Invalid diagnostics code.", dialog.ErrorText);
            Assert.False(tabs.DiagnosticsUnlocked);
            dialog.Code = "11590";
            dialog.Unlock();
            Dispatcher.UIThread.RunJobs();
            Assert.True(tabs.DiagnosticsUnlocked);
            // The right code unlocks the tab and selects tab index 5.
            Assert.Equal(5, tabs.SelectedTabIndex);
            window.Close();
            // The value is not used; InApp needs a result to return.
            return 0;
        });
    }

    [Fact]
    public async Task Instructions_tab_lists_the_instruction_files_and_opens_a_pdf_inside_and_a_video_in_the_viewer()
    {
        string video = await InApp(services =>
        {
            string dir = services.GetRequiredService<IInstructionsService>().InstructionsDirPath;
            // Both files are created in the app's real instructions folder, so the finally block
            // removes them even if an assertion fails.
            string pdf = InstructionFile(dir, "Wiring.pdf"), video = InstructionFile(dir, "Mounting.mp4");
            try
            {
                var instructions = (InstructionsViewModel)TabBar(services).InstructionsViewModel;
                instructions.LoadInstructionFiles();
                // Other files may already be in the folder, so only these two names are compared,
                // and the list is expected to put Mounting first.
                Assert.Equal(new[] { "Mounting", "Wiring" }, instructions.Items.Select(x => x.Name).Where(x => x is "Mounting" or "Wiring"));
                // A PDF opens in the in-app viewer, while the video below goes to xdg-open.
                instructions.Items.Single(x => x.Name == "Wiring").OpenFile();
                Assert.True(instructions.BrowserViewVisible);
                Assert.Equal(pdf, instructions.CurrentBrowserPath);
                instructions.Items.Single(x => x.Name == "Mounting").OpenFile();
                return video;
            }
            finally
            {
                File.Delete(pdf);
                File.Delete(video);
            }
        });
        AssertStubCalled("xdg-open " + video);
    }

    [Fact]
    public async Task Guide_instruction_video_plays_in_the_viewer()
    {
        string video = await InApp(services =>
        {
            string video = InstructionFile(services.GetRequiredService<IInstructionsService>().InstructionsDirPath, "TestVideo_1.mp4");
            ((BatteryInstructionsViewModel)((GuideInstructionsViewModel)services.GetRequiredService<IGuideInstructionsViewModel>()).BatteryInstructionsViewModel).PlayVideo();
            // Only the path text in the call log is checked, so the file can be deleted before the
            // log is read.
            File.Delete(video);
            return video;
        });
        AssertStubCalled("xdg-open " + video);
    }

    [Fact]
    public async Task New_installer_dialog_is_due_for_an_installer_newer_than_the_program_only()
    {
        string installers = Path.Combine(dataHome, "Desktop", "IntelliSuite 2 Installer");
        Directory.CreateDirectory(installers);
        // The variable is set so that the desktop folder used by the installer check resolves
        // under the data home.
        Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Path.Combine(dataHome, "Desktop"));
        await InApp(services =>
        {
            var installer = services.GetRequiredService<IInstallerService>();
            File.WriteAllText(Path.Combine(installers, "IntelliSuite 2 Installer - V1.10.pdf"), "%PDF-1.4");
            // Together the two checks require the program version to be at least 1.10 and below
            // 1.30.
            Assert.False(installer.IsNewerInstallerAvailable());
            File.WriteAllText(Path.Combine(installers, "IntelliSuite 2 Installer - V1.30.pdf"), "%PDF-1.4");
            Assert.True(installer.IsNewerInstallerAvailable());
            return 0;
        });
    }

    /// <summary>
    /// Creates the folder if needed, writes an empty file and returns its full path.
    /// </summary>
    private static string InstructionFile(string dir, string name)
    {
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, name), "");
        return Path.Combine(dir, name);
    }

    internal static TabBarViewModel TabBar(IServiceProvider services) =>
        (TabBarViewModel)services.GetRequiredService<MainWindowViewModel>().TabBarViewModel;

    // Selects the device as the side menu does; DeviceChanged is posted to the UI thread.
    private static void Select(IServiceProvider services, Device device)
    {
        // The device is registered in the manager under its serial before ChangeDevice runs, so a
        // lookup by serial during the change can find it.
        services.GetRequiredService<IDeviceManager>().Devices[device.SerialNumber] = device;
        services.GetRequiredService<IDeviceViewModel>().ChangeDevice(device);
        Dispatcher.UIThread.RunJobs();
    }

    // The stand-ins run as separate processes; waits up to five seconds for the expected line.
    private void AssertStubCalled(string expected) => AssertStubCalled(stubLog, expected);

    public static void AssertStubCalled(string log, string expected)
    {
        // Polls every 100 ms, at most 50 times, until the log exists and contains the line. The
        // final assert then shows the whole log, or an empty string if the log never appeared.
        for (int i = 0; i < 50 && !(File.Exists(log) && File.ReadAllText(log).Contains(expected)); i++)
            Thread.Sleep(100);
        Assert.Contains(expected, File.Exists(log) ? File.ReadAllText(log) : "");
    }

    /// <summary>
    /// Wraps the synchronous action in a completed task for AppStartTests.InApp, which runs it with
    /// this test's data home.
    /// </summary>
    private Task<T> InApp<T>(Func<IServiceProvider, T> action) => AppStartTests.InApp(dataHome, services => Task.FromResult(action(services)));
}

/// <summary>
/// The dashboard's monitoring tab, dialogs and bottom bar as App's container joins them, against
/// the device stand-in.
/// </summary>
[Collection("Program")]
public class DashboardTests(GuideTests.Program program)
{
    /// <summary>
    /// Each instance gets its own temp folder and call log. The Program fixture is shared across
    /// the collection, which is why the clock and test-shot checks count writes from a starting
    /// value.
    /// </summary>
    private readonly string stubLog = TabsTests.UseStubs(Directory.CreateTempSubdirectory("protect-dashboard").FullName);

    [Fact]
    public Task Monitoring_tab_shows_the_status_errors_warnings_and_readings_the_device_sent() => program.Run(async services =>
    {
        var monitoring = Monitoring(services);
        var status = (DeviceStatusViewModel)monitoring.DeviceStatusViewModel;
        var readings = monitoring.DeviceReadingViewModel;
        var fluid = (FluidReadingViewModel)readings.FluidReadingViewModel;

        // Until waits for the first status to arrive. The two errors and two warnings are E1, E6,
        // W2 and W4, as checked in the error dialog test.
        await Until(() => status.SeeDetailsText == "SEE DETAILS (2 ERRORS, 2 WARNINGS)");
        Assert.True(status.StatusIconShowError);
        // The days to the next service count from the device's last service date.
        Assert.EndsWith($"({services.GetRequiredService<IDeviceViewModel>().SelectedDevice!.LastService:d})", status.DaysUntilService);
        Assert.Equal("13.5 V", ((BatteryReadingViewModel)readings.BatteryReadingViewModel).Voltage);
        // E6 is the heater temperature error, which leaves the reading shown.
        var heater = (RadiatorReadingViewModel)readings.RadiatorReadingViewModel;
        Assert.Equal("68 °C", heater.HeaterTemperature);
        Assert.True(heater.TemperatureOutOfRange);
        Assert.Equal("1800 ml left (90%)", fluid.FluidLevelDescription);
        // Both fluid flags are expected to be set alongside the 1800 ml reading.
        Assert.True(fluid.FluidLow && fluid.FluidErrors);
    });

    [Fact]
    public Task Device_error_dialog_lists_the_devices_errors_and_opens_the_troubleshooting_guide() => program.Run(async services =>
    {
        var status = (DeviceStatusViewModel)Monitoring(services).DeviceStatusViewModel;
        // A minimal file with a PDF header is written so the troubleshooting guide has a manual to
        // open.
        string manual = Path.Combine(services.GetRequiredService<IInstructionsService>().InstructionsDirPath, "PROTECT_M90_M80_Manual.pdf");
        Directory.CreateDirectory(Path.GetDirectoryName(manual)!);
        File.WriteAllText(manual, "%PDF-1.4");
        // The window supplies the DialogHost that SeeErrorDetails opens its dialog in.
        Window window = DialogWindow();
        try
        {
            await Until(() => status.SeeErrorDetailsClickAble);
            // The task stays pending while the dialog is open, so it is awaited only after
            // DialogHost.Close.
            Task shown = status.SeeErrorDetails();
            var dialog = (DeviceErrorDialogViewModel)DialogHost.GetDialogSession(null)!.Content!;
            Assert.Equal(new[] { ErrorCode.E1, ErrorCode.E6 }, dialog.Errors.Select(x => x.ErrorCode));
            Assert.Equal(new[] { WarningCode.W2, WarningCode.W4 }, dialog.Warnings.Select(x => x.WarningCode));
            dialog.OpenTroubleshootingGuide();
            TabsTests.AssertStubCalled(stubLog, "xdg-open " + manual);
            DialogHost.Close(null);
            await shown;
        }
        finally
        {
            window.Close();
            File.Delete(manual);
        }
    });

    [Fact]
    public Task Bottom_bar_syncs_the_device_clock_and_switches_service_mode_on_and_off() => program.Run(async services =>
    {
        var bottomBar = (BottomBarViewModel)services.GetRequiredService<MainWindowViewModel>().BottomBarViewModel;
        // Writes to 9 accumulate over the collection, so the count taken before the call lets
        // Until wait for a new one.
        int clockWrites = program.WritesTo(9).Length;
        bottomBar.SynchronizeClock();
        await Until(() => program.WritesTo(9).Length > clockWrites);
        // Second, minute, hour, weekday, day, month, year - 2000.
        byte[] sent = Convert.FromHexString(program.WritesTo(9).Last());
        // Rebuilds the time from the payload in the byte order given above; byte 3 is the weekday
        // and is not used.
        var written = new DateTime(2000 + sent[6], sent[5], sent[4], sent[2], sent[1], sent[0]);
        // The sent time must be within five seconds of now, and the device's reported clock within
        // five seconds of the sent time.
        Assert.True(Math.Abs((written - DateTime.Now).TotalSeconds) < 5);
        Assert.True(Math.Abs((DateTime.Parse(program.State().GetProperty("clock").GetString()!) - written).TotalSeconds) < 5);
        Assert.False(bottomBar.DeviceClockOutOfSync);

        // Switching service mode on and off must each reach the device state in turn.
        bottomBar.ServiceMode = true;
        await Until(() => program.State().GetProperty("service_mode").GetBoolean());
        bottomBar.ServiceMode = false;
        await Until(() => !program.State().GetProperty("service_mode").GetBoolean());
    });

    [Fact]
    public Task Test_shot_fires_on_a_held_press_and_a_later_short_tap_fires_none() => program.Run(async services =>
    {
        var testShot = (TestShotButtonViewModel)((BottomBarViewModel)services.GetRequiredService<MainWindowViewModel>().BottomBarViewModel).TestShotButtonViewModel;
        // Writes to 53 whose hex payload starts with 01 are counted as started shots.
        int StartedShots() => program.WritesTo(53).Count(payload => payload.StartsWith("01"));
        int before = StartedShots();

        // Held past the one-second delay.
        testShot.TestShotButtonPressed();
        // The button stays pressed until the start write appears, and only then is it released.
        await Until(() => StartedShots() == before + 1);
        testShot.TestShotButtonReleased();
        Assert.True(testShot.Fired);

        testShot.TestShotButtonPressed();
        await Task.Delay(200);
        testShot.TestShotButtonReleased();
        // The 1.5 s wait outlasts the one-second delay, so a shot wrongly started by the 200 ms
        // tap would already be counted.
        await Task.Delay(1500);
        Assert.Equal(before + 1, StartedShots());
        // The report counts the held shot.
        Assert.True(testShot.Fired);
    });

    [Fact]
    public Task Edited_device_ids_reach_the_device_and_the_stored_device() => program.Run(async services =>
    {
        var status = (DeviceStatusViewModel)Monitoring(services).DeviceStatusViewModel;
        string[] labels = ["Harbour Cafe", "Store room", "Quay 4", "Hull"];
        Window window = DialogWindow();
        try
        {
            // EditDeviceIds stays pending until the dialog saves.
            Task editing = status.EditDeviceIds();
            var dialog = (EditDeviceIdsDialogViewModel)DialogHost.GetDialogSession(null)!.Content!;
            (dialog.Location, dialog.MachineLocation, dialog.Street, dialog.City) = (labels[0], labels[1], labels[2], labels[3]);
            dialog.Save();
            await editing;
        }
        finally
        {
            window.Close();
        }
        // The device's first label holds the machine location, its second the customer.
        string[] deviceLabels = [labels[1], labels[0], labels[2], labels[3]];
        // Waits until the device state lists the four labels in the device's order.
        await Until(() => program.State().GetProperty("id_labels").EnumerateArray().Select(x => x.GetString()).SequenceEqual(deviceLabels));
        var deviceService = services.GetRequiredService<IDeviceService>();
        Identity? stored = null;
        // Polls the stored device up to 100 times, 100 ms apart, until City reads Hull, because
        // the stored copy may lag behind the device.
        for (int i = 0; i < 100 && stored?.City != "Hull"; i++, await Task.Delay(100))
            stored = (await deviceService.GetDevice(program.Serial))?.Identity;
        // The stored Identity keeps the dialog's order, with the customer name first and the
        // machine location second.
        Assert.Equal(labels, new[] { stored?.CustomerName, stored?.MachineLocation, stored?.Street, stored?.City });
    });

    [Fact]
    public Task Firmware_update_dialog_brings_the_device_to_a_newer_image_through_the_bootloader() => program.Run(async services =>
    {
        string image = Path.Combine(FirmwareService.FirmwareDirPath, "PROTECT_1_3_0.app");
        Directory.CreateDirectory(FirmwareService.FirmwareDirPath);
        // The device script writes an image for version 1.3.0 into the firmware folder before the
        // dialog looks for updates.
        Process.Start("python3", $"\"{GuideTests.Program.DeviceScript}\" --make-image \"{image}\" --firmware 1.3.0").WaitForExit();
        var info = (DeviceInfoViewModel)Monitoring(services).DeviceInfoViewModel;
        Window window = DialogWindow();
        try
        {
            // UpdateDevice opens the firmware dialog and stays pending until the dialog closes.
            Task checking = info.UpdateDevice();
            var dialog = (FirmwareUpdateDialogViewModel)DialogHost.GetDialogSession(null)!.Content!;
            Assert.Equal("1.3.0", dialog.LatestAvailableFirmwareVersion);
            dialog.UpdateFirmware();
            // Waits for the bootloader transfer to finish and then requires that no error was
            // flagged.
            await Until(() => dialog.Completed);
            Assert.False(dialog.UpdateError);
            DialogHost.Close(null);
            await checking;
        }
        finally
        {
            window.Close();
            File.Delete(image);
        }
        Assert.Equal("1.3.0", program.State().GetProperty("firmware_version").GetString());
        // One descriptor, answered in turn.
        Assert.Single(program.WritesTo(150));
        var deviceViewModel = services.GetRequiredService<IDeviceViewModel>();
        // The test waits until the info view shows 1.3.0 and the device counts as connected again.
        await Until(() => info.Firmware == "1.3.0" && deviceViewModel.IsConnected(program.Serial));
    });

    private static MonitoringViewModel Monitoring(IServiceProvider services) => (MonitoringViewModel)TabsTests.TabBar(services).MonitoringViewModel;

    /// <summary>
    /// A window with the DialogHost that the main window holds, for the dialogs the view models show.
    /// </summary>
    private static Window DialogWindow()
    {
        // Shown and pumped once so the DialogHost is attached before a view model opens a dialog
        // in it.
        var window = new Window { Content = new DialogHost() };
        window.Show();
        Dispatcher.UIThread.RunJobs();
        return window;
    }

    /// <summary>
    /// Uses the polling helper from GuideTests.
    /// </summary>
    private static Task Until(Func<bool> condition) => GuideTests.Until(condition);
}

using System.Reflection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Threading;
using LiteDB;
using Microsoft.Extensions.DependencyInjection;
using Protect.Architecture.Managers;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.Architecture.Services;
using Protect.DesktopUI;
using Protect.DesktopUI.ViewModels;
using Protect.DesktopUI.ViewModels.Dialogs;
using Protect.DesktopUI.ViewModels.Templates;
using Xunit;

namespace Protect.Tests;

/// <summary>
/// Log, reports and diagnostics tabs through the view models the App container joins.
/// </summary>
public class TabsTests
{
    private readonly string dataHome = Directory.CreateTempSubdirectory("protect-tabs").FullName;
    private readonly string stubLog;

    public TabsTests()
    {
        // Folder and mail requests go to the stand-ins in stubs/bin, which record them in stubLog.
        stubLog = Path.Combine(dataHome, "stub-calls.log");
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Protect.sln")))
            root = Path.GetDirectoryName(root)!;
        Environment.SetEnvironmentVariable("PATH", Path.Combine(root, "stubs", "bin") + ":" + Environment.GetEnvironmentVariable("PATH"));
        Environment.SetEnvironmentVariable("PROTECT_STUB_LOG", stubLog);
    }

    [Fact]
    public async Task Reports_tab_lists_the_selected_devices_reports_shows_one_and_opens_the_folder()
    {
        string reportsDir = await InApp(services =>
        {
            var reportService = services.GetRequiredService<IReportService>();
            string reportPath = reportService.GenerateReportFilePath(ReportType.Service, new DateTime(2024, 5, 1, 12, 30, 0, DateTimeKind.Utc), "SN-R1");
            Assert.Equal(Path.Combine(reportService.ReportsDirPath, "SN-R1", "2024-05-01 123000Z_Service.pdf"), reportPath);
            string otherDevice = reportService.GenerateReportFilePath(ReportType.Installation, DateTime.UtcNow, "SN-R2");
            foreach (string path in new[] { reportPath, otherDevice, Path.Combine(Path.GetDirectoryName(reportPath)!, "notes.pdf") })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                File.WriteAllText(path, "%PDF-1.4");
            }
            var reports = (ReportsViewModel)TabBar(services).ReportsViewModel;
            Select(services, new Device("SN-R1"));
            ReportTemplate report = Assert.Single(reports.Items);
            Assert.Equal("Service", report.Title);
            report.ShowBrowserView();
            Assert.True(reports.BrowserViewVisible);
            Assert.Equal(reportPath, reports.CurrentBrowserPath);
            reports.BrowserGoBack();
            Assert.False(reports.BrowserViewVisible);
            reports.OpenReportsDirectory();
            return Path.GetDirectoryName(reportPath)!;
        });
        AssertStubCalled("explorer.exe " + reportsDir);
    }

    [Fact]
    public async Task Log_tab_shows_severities_filters_and_mails_the_devices_log_file()
    {
        var device = new Device("SN-L1") { Logs = [new DeviceLog { LogType = 1, LogText = "Power up" },
            new DeviceLog { LogType = 2, LogText = "Battery low (W3)" }, new DeviceLog { LogType = 3, LogText = "Heater too slow (E6)" },
            new DeviceLog { LogType = 0, LogText = "not an event" }] };
        string logDir = await InApp(services =>
        {
            var log = (LogViewModel)TabBar(services).LogViewModel;
            Select(services, device);
            Assert.Equal(new[] { LogSeverity.Normal, LogSeverity.Warning, LogSeverity.Error }, log.Logs.Select(x => x.Severity));
            log.ShowWarningsAndErrorsOnly = true;
            Assert.Equal(new[] { "Battery low (W3)", "Heater too slow (E6)" }, log.Logs.Select(x => x.Text));
            log.OpenLogDirectory();
            log.MailLog();
            return services.GetRequiredService<Protect.Architecture.Handlers.IDeviceLogHandler>().LogDirPath;
        });
        // The device's log file is set up inside Logs/devices of the user data folder.
        string logFile = Path.Combine(dataHome, "Protect.DesktopUI", "Logs", "devices", "SN-L1.txt");
        Assert.Equal(Path.GetDirectoryName(logFile), logDir);
        Assert.True(File.Exists(logFile));
        AssertStubCalled("explorer.exe " + logDir);
        AssertStubCalled("xdg-email --attach " + logFile);
    }

    [Fact]
    public async Task Diagnostics_tab_unlocks_after_five_ctrl_alt_clicks_and_code_11590()
    {
        await InApp(services =>
        {
            var main = services.GetRequiredService<MainWindowViewModel>();
            var tabs = TabBar(services);
            var bottomBar = new Protect.DesktopUI.Views.BottomBarView { DataContext = main.BottomBarViewModel };
            var window = new Window { Content = new DialogHostAvalonia.DialogHost { Content = bottomBar } };
            window.Show();
            Dispatcher.UIThread.RunJobs();
            Point at = bottomBar.FindControl<Button>("DiagnosticsUnlockButton")!.TranslatePoint(new Point(4, 4), window)!.Value;
            void CtrlAltClick()
            {
                window.MouseDown(at, MouseButton.Left, RawInputModifiers.Control | RawInputModifiers.Alt);
                window.MouseUp(at, MouseButton.Left, RawInputModifiers.Control | RawInputModifiers.Alt);
                Dispatcher.UIThread.RunJobs();
            }
            for (int i = 0; i < 4; i++)
                CtrlAltClick();
            Assert.Null(DialogHostAvalonia.DialogHost.GetDialogSession(null));
            CtrlAltClick();
            var dialog = (DiagnosticsUnlockDialogViewModel)DialogHostAvalonia.DialogHost.GetDialogSession(null)!.Content!;
            dialog.Code = "11591";
            dialog.Unlock();
            Dispatcher.UIThread.RunJobs();
            Assert.Equal("Invalid diagnostics code.", dialog.ErrorText);
            Assert.False(tabs.DiagnosticsUnlocked);
            dialog.Code = "11590";
            dialog.Unlock();
            Dispatcher.UIThread.RunJobs();
            Assert.True(tabs.DiagnosticsUnlocked);
            Assert.Equal(5, tabs.SelectedTabIndex);
            window.Close();
            return 0;
        });
    }

    private static TabBarViewModel TabBar(IServiceProvider services) =>
        (TabBarViewModel)services.GetRequiredService<MainWindowViewModel>().TabBarViewModel;

    // Selects the device as the side menu does; DeviceChanged is posted to the UI thread.
    private static void Select(IServiceProvider services, Device device)
    {
        services.GetRequiredService<IDeviceManager>().Devices[device.SerialNumber] = device;
        services.GetRequiredService<IDeviceViewModel>().ChangeDevice(device);
        Dispatcher.UIThread.RunJobs();
    }

    // The stand-ins run as separate processes; waits up to five seconds for the expected line.
    private void AssertStubCalled(string expected)
    {
        for (int i = 0; i < 50 && !(File.Exists(stubLog) && File.ReadAllText(stubLog).Contains(expected)); i++)
            Thread.Sleep(100);
        Assert.Contains(expected, File.Exists(stubLog) ? File.ReadAllText(stubLog) : "");
    }

    private async Task<T> InApp<T>(Func<IServiceProvider, T> action)
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
        BsonMapper globalMapper = BsonMapper.Global;
        BsonMapper.Global = new BsonMapper();
        try
        {
            using HeadlessUnitTestSession session = HeadlessUnitTestSession.StartNew(typeof(AppStartTests));
            return await session.Dispatch(() =>
            {
                var services = (IServiceProvider)typeof(App)
                    .GetField("serviceProvider", BindingFlags.NonPublic | BindingFlags.Instance)!
                    .GetValue(Application.Current)!;
                // The device link keeps its state in statics: it is stopped as App stops it on exit.
                services.GetRequiredService<ICommunicationService>().CancellationTokenSource.Cancel();
                return action(services);
            }, CancellationToken.None);
        }
        finally
        {
            BsonMapper.Global = globalMapper;
        }
    }
}

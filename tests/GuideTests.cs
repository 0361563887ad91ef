using System.Diagnostics;
using System.Reflection;
using System.Text.Json;
using System.Threading.Channels;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Headless;
using iTextSharp.text.pdf;
using LiteDB;
using Microsoft.Extensions.DependencyInjection;
using Protect.Architecture.Managers;
using Protect.Architecture.Services;
using Protect.DesktopUI;
using Protect.DesktopUI.ViewModels;
using Protect.DesktopUI.ViewModels.DeviceViewModels;
using Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceConfigurationTabsViewModels;
using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.DipSwitchMode;
using Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode;
using Protect.DesktopUI.ViewModels.GuideViewModels.ServiceGuideViewModels;
using Protect.DesktopUI.ViewModels.GuideViewModels.SharedGuideViewModels;
using Protect.DeviceCommunication;
using Protect.DeviceCommunication.Architecture.Models.Enums;
using ReactiveUI;
using ReactiveUI.Primitives.Concurrency;
using Xunit;

namespace Protect.Tests;

/// <summary>
/// The three guides run through the program's own view models, joined as App's container joins
/// them, against the device stand-in; each ends in a PDF report that the reports list shows.
/// </summary>
[Collection("Program")]
public class GuideTests(GuideTests.Program program)
{
    [Fact]
    public Task Dip_switch_installation_guide_writes_a_report_with_the_entries() => program.Run(async services =>
    {
        var guide = (DipConfigurationGuideViewModel)services.GetRequiredService<MainWindowViewModel>()
            .InstallationGuideViewModel.DipConfigurationGuideViewModel;
        var visibility = (DipGuideVisibilityTestViewModel)guide.DipGuideVisibilityTestViewModel;
        visibility.TestPerformed = YesNoOption.Yes;
        visibility.Comment = "Fog filled the shop floor";

        string report = await FillAndComplete(services, program.Serial, (IdentityGuideViewModel)guide.IdentityGuideViewModel,
            (CompanyInfoGuideViewModel)guide.CompanyInfoGuideViewModel);

        // The answers go into the report, then the completed guide starts afresh.
        Assert.Contains("Fog filled the shop floor", report);
        await Until(() => visibility.TestPerformed == null && visibility.Comment == null);
    });

    [Fact]
    public Task Pc_mode_installation_guide_configures_the_device_and_writes_a_report() => program.Run(async services =>
    {
        var guide = (PcConfigurationGuideViewModel)services.GetRequiredService<MainWindowViewModel>()
            .InstallationGuideViewModel.PcConfigurationGuideViewModel;

        // Choosing the profile approach again lists its step once; a listed profile that is not valid
        // JSON is refused when Next loads it.
        var approach = (PcGuideConfigApproachViewModel)guide.PcGuideConfigApproachViewModel;
        var profiles = (ConfigurationProfilesTabViewModel)((DeviceConfigurationViewModel)((ConfigurationPcModeViewModel)TabsTests.TabBar(services)
            .ConfigurationPcModeViewModel).DeviceConfigurationViewModel).configurationProfilesTabViewModel;
        string broken = System.IO.Path.Combine(profiles.configProfileFolder, "broken.json");
        File.WriteAllText(broken, "{ not a profile");
        approach.ChooseApproach(ConfigApproach.Profile);
        int companyStep = guide.CompanyInfoGuideViewModel.Step;
        approach.ChooseApproach(ConfigApproach.Profile);
        Assert.Equal(companyStep, guide.CompanyInfoGuideViewModel.Step);
        var profileStep = (PcGuideConfigProfileViewModel)guide.PcGuideConfigProfileViewModel;
        profileStep.Profiles.Single(x => x.Path == broken).Selected = true;
        profileStep.LoadSelectedConfig(null, EventArgs.Empty);
        await Task.Delay(200);
        Assert.False(profileStep.HasLoadedConfig);
        File.Delete(broken);

        // The manual approach brings in the configuration steps; the buzzer step switches the buzzer off.
        approach.ChooseApproach(ConfigApproach.Manual);
        Assert.True(guide.PcGuideBuzzerViewModel.IsVisible);
        ((PcGuideBuzzerViewModel)guide.PcGuideBuzzerViewModel).BuzzerToggle = false;
        await Until(() => program.State().GetProperty("buzzer_mode").GetInt32() == (int)IndicatorModes.OFF);

        await FillAndComplete(services, program.Serial, (IdentityGuideViewModel)guide.IdentityGuideViewModel,
            (CompanyInfoGuideViewModel)guide.CompanyInfoGuideViewModel);
    });

    [Fact]
    public Task Service_guide_stores_the_service_date_on_the_device_and_writes_a_report() => program.Run(async services =>
    {
        var guide = (ServiceGuideViewModel)services.GetRequiredService<MainWindowViewModel>().ServiceGuideViewModel;
        ((ServiceGuideOuterInspectionViewModel)guide.ServiceGuideOuterInspectionViewModel).Comment = "Nozzle cleaned";
        // Service date writes (register 17, date type 0) the stand-in has taken so far.
        string serviceDate = $"00{DateTime.Now.Year - 2000:x2}{DateTime.Now.Month:x2}{DateTime.Now.Day:x2}";
        int writesBefore = program.WritesTo(17).Count(payload => payload == serviceDate);

        string report = await FillAndComplete(services, program.Serial, null, (CompanyInfoGuideViewModel)guide.CompanyInfoGuideViewModel);

        Assert.Contains("Nozzle cleaned", report);
        await Until(() => program.WritesTo(17).Count(payload => payload == serviceDate) > writesBefore);
    });

    [Fact]
    public void Company_step_cannot_complete_while_a_required_field_is_empty()
    {
        var company = new CompanyInfoGuideViewModel { Company = "Fogworks Ltd", Technician = "  " };
        Assert.False(company.CanCompleteProperty);

        company.Technician = "Jo Tester";
        Assert.True(company.CanCompleteProperty);

        company.Company = "";
        Assert.False(company.CanCompleteProperty);
    }

    /// <summary>
    /// Fills the identity step (saved to the device) and the company step, completes the guide
    /// with the Complete command as its button does, and returns the text of the new report the
    /// reports list holds.
    /// </summary>
    private static async Task<string> FillAndComplete(IServiceProvider services, string serial, IdentityGuideViewModel? identity, CompanyInfoGuideViewModel company)
    {
        var deviceViewModel = services.GetRequiredService<IDeviceViewModel>();
        var reports = services.GetRequiredService<IReportService>();
        // Report files are named by the second, so a new one can replace one written just before.
        DateTime start = DateTime.Now;
        if (identity != null)
        {
            // While the step is selected, device updates leave the typed entries alone.
            identity.IsSelected = true;
            identity.CustomerName = "Acme Stores";
            identity.Location = "Back office";
            identity.Street = "Mill Road 9";
            identity.City = "Leeds";
            identity.Save();
            await Until(() => deviceViewModel.SelectedDevice?.Identity?.City == "Leeds");
        }

        ICommand complete = Command(company, "Complete");
        Assert.False(complete.CanExecute(null));
        company.Company = "Fogworks Ltd";
        company.Technician = "Jo Tester";
        Assert.True(complete.CanExecute(null));
        complete.Execute(null);

        await Until(() => reports.GetReports(serial).Any(report => File.GetLastWriteTime(report.Path) > start));
        string text = PdfText(reports.GetReports(serial).OrderBy(report => File.GetLastWriteTime(report.Path)).Last().Path);
        string[] entries = identity == null ? ["Fogworks Ltd", "Jo Tester", serial]
            : ["Fogworks Ltd", "Jo Tester", serial, "Acme Stores", "Back office", "Mill Road 9", "Leeds"];
        Assert.All(entries, entry => Assert.Contains(entry, text));
        return text;
    }

    /// <summary>
    /// The command a button bound to the view model's method gets (Command="{Binding Method}").
    /// </summary>
    private static ICommand Command(object viewModel, string method)
    {
        var button = new Button { DataContext = viewModel };
        button.Bind(Button.CommandProperty, new Binding(method));
        return button.Command!;
    }

    /// <summary>
    /// Waits for the condition, checking every 100 ms, then asserts it.
    /// </summary>
    internal static async Task Until(Func<bool> condition, int tries = 300)
    {
        for (var i = 0; i < tries && !condition(); i++) await Task.Delay(100);
        Assert.True(condition());
    }

    /// <summary>
    /// PDF text strings of the report's pages (the converter draws them with standard fonts).
    /// </summary>
    private static string PdfText(string path)
    {
        var reader = new PdfReader(path);
        var text = new System.Text.StringBuilder();
        for (var page = 1; page <= reader.NumberOfPages; page++)
        {
            for (var tokens = new PrTokeniser(reader.GetPageContent(page)); tokens.NextToken();)
            {
                text.Append(tokens.TokenType == PrTokeniser.TK_STRING ? tokens.StringValue : "");
            }
        }
        return text.ToString();
    }

    /// <summary>
    /// The program (headless, as AppStartTests starts it) connected to a device stand-in for the
    /// tests of one class. Its work runs in one long dispatch, so one App lives for the class; its
    /// device link and polling are stopped at the end, since the link keeps its state in statics
    /// that the next program's link shares.
    /// </summary>
    public sealed class Program : IDisposable
    {
        /// <summary>
        /// Each program gets its own device, so nothing left from an earlier one fits it.
        /// </summary>
        public string Serial { get; } = $"SN{Random.Shared.Next(100000000, 1000000000)}";
        private readonly Process device;
        private readonly string state;
        private readonly List<string> writes = new();
        private readonly HeadlessUnitTestSession session;
        private readonly Channel<(Func<IServiceProvider, Task> Body, TaskCompletionSource Done)> work = Channel.CreateUnbounded<(Func<IServiceProvider, Task>, TaskCompletionSource)>();
        private readonly Task running;

        /// <summary>
        /// The device reports errors E1 and E6 and warnings W2 and W4.
        /// </summary>
        public Program() : this("--errors 0x21 --warnings 0x0a") { }

        /// <param name="deviceArgs">more arguments for the device stand-in</param>
        internal Program(string deviceArgs)
        {
            string dataHome = Directory.CreateTempSubdirectory("protect-guide").FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            state = System.IO.Path.Combine(dataHome, "state.json");
            device = Process.Start(new ProcessStartInfo("python3", $"\"{DeviceScript}\" --serial {Serial} --firmware 1.2.0 --state \"{state}\" {deviceArgs}") { RedirectStandardOutput = true, RedirectStandardError = true })!;
            // The stand-in reports each register write on stderr.
            device.ErrorDataReceived += (_, line) => { lock (writes) writes.Add(line.Data ?? ""); };
            device.BeginErrorReadLine();
            // The program finds the device through its LastKnownComPort setting.
            object comSettings = typeof(IClass_FCComm).Assembly.GetType("Protect.DeviceCommunication.DeviceComSettings")!
                .GetProperty("Default")!.GetValue(null)!;
            PropertyInfo lastKnownComPort = comSettings.GetType().GetProperty("LastKnownComPort")!;
            string port = device.StandardOutput.ReadLine()!;
            lastKnownComPort.SetValue(comSettings, port);

            // App sets its entity rules on the global mapper, which its database keeps.
            BsonMapper globalMapper = BsonMapper.Global;
            BsonMapper.Global = new BsonMapper();
            // ReactiveUI keeps the main-thread scheduler of the first session's dispatcher, which a
            // later session no longer runs; App's start-up work (InitializeDevices) then runs in place.
            ISequencer mainThreadScheduler = RxSchedulers.MainThreadScheduler;
            ISequencer inPlace = new ImmediateSequencer(TimeProvider.System);
            RxSchedulers.MainThreadScheduler = inPlace;
            session = HeadlessUnitTestSession.StartNew(typeof(AppStartTests));
            running = session.Dispatch(async () =>
            {
                var services = (IServiceProvider)typeof(App)
                    .GetField("serviceProvider", BindingFlags.NonPublic | BindingFlags.Instance)!
                    .GetValue(Application.Current)!;
                AppStartTests.Programs.Add(services);
                try
                {
                    await foreach (var (body, done) in work.Reader.ReadAllAsync())
                    {
                        try { await body(services); done.SetResult(); }
                        catch (Exception e) { done.SetException(e); }
                    }
                }
                finally
                {
                    await AppStartTests.Stop(services);
                }
                return 0;
            }, CancellationToken.None);
            try
            {
                Run(async services =>
                {
                    // The device counts as known, as once its new-device dialog has been answered, so
                    // that a reconnection opens no dialog in a test's dialog window.
                    ((System.Collections.Specialized.StringCollection)AppStartTests.UserSettings["KnownDevices"]).Add(Serial);
                    var deviceViewModel = services.GetRequiredService<IDeviceViewModel>();
                    // A link of an earlier test that was still closing may have cleared the setting.
                    await Until(() =>
                    {
                        if ((string)lastKnownComPort.GetValue(comSettings)! == "") lastKnownComPort.SetValue(comSettings, port);
                        return deviceViewModel.SelectedDevice?.SerialNumber == Serial && deviceViewModel.IsConnected(Serial);
                    });
                }).GetAwaiter().GetResult();
            }
            catch
            {
                Dispose();
                throw;
            }
            finally
            {
                BsonMapper.Global = globalMapper;
                // Unless the first session's ReactiveUI set-up replaced it, so that later programs
                // (other test classes) do not start device links of their own.
                if (RxSchedulers.MainThreadScheduler == inPlace) RxSchedulers.MainThreadScheduler = mainThreadScheduler;
            }
        }

        /// <summary>
        /// Runs the body on the program's UI thread with its container; a body that an unhandled
        /// error in the program stops fails after three minutes.
        /// </summary>
        public Task Run(Func<IServiceProvider, Task> body)
        {
            var done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            work.Writer.TryWrite((body, done));
            return done.Task.WaitAsync(TimeSpan.FromMinutes(3));
        }

        /// <summary>
        /// The repository's top folder.
        /// </summary>
        public static string Root { get; } = FindRoot(AppContext.BaseDirectory);

        /// <summary>
        /// The device stand-in's script.
        /// </summary>
        public static string DeviceScript { get; } = System.IO.Path.Combine(Root, "stubs", "device", "device.py");

        private static string FindRoot(string folder) => File.Exists(System.IO.Path.Combine(folder, "Protect.sln")) ? folder : FindRoot(System.IO.Path.GetDirectoryName(folder)!);

        public JsonElement State() => JsonDocument.Parse(File.ReadAllText(state)).RootElement;

        /// <summary>
        /// The payloads (hex) the stand-in took in writes to the register so far.
        /// </summary>
        public string[] WritesTo(int register)
        {
            lock (writes) return writes.Where(write => write.StartsWith($"write register {register}: ")).Select(write => write.Split(": ")[1]).ToArray();
        }

        public void Dispose()
        {
            work.Writer.TryComplete();
            running.Wait();
            session.Dispose();
            device.Kill();
        }
    }
}

using System.Collections.Specialized;
using System.Configuration;
using System.Reflection;
using Avalonia;
using Avalonia.Headless;
using LiteDB;
using Microsoft.Extensions.DependencyInjection;
using Protect.Architecture.Managers;
using Protect.Architecture.Services;
using Protect.DesktopUI;
using Protect.DesktopUI.ViewModels;
using Protect.Infrastructure.Managers;
using ReactiveUI;
using ReactiveUI.Avalonia;
using ReactiveUI.Primitives.Concurrency;
using Xunit;

// App and InfrastructureTests both set entity rules on LiteDB's process-wide BsonMapper.Global.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Protect.Tests;

public class AppStartTests
{
    /// <summary>
    /// Each test's program container, kept until the test run ends as the program keeps its own
    /// until it exits: a dropped container's repositories would be finalized, and their finalizer
    /// disposes the database off the thread that may hold it.
    /// </summary>
    internal static readonly List<IServiceProvider> Programs = new();

    /// <summary>
    /// Program.BuildAvaloniaApp with the headless platform in place of the detected one.
    /// </summary>
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>()
        .UseHeadless(new AvaloniaHeadlessPlatformOptions())
        .UseReactiveUI(_ => { });

    [Theory]
    [InlineData("debug", true)]
    [InlineData("release", false)]
    public async Task App_start_shows_the_dashboard_and_seeds_the_sample_device_only_in_debug_mode(string releaseMode, bool seeded)
    {
        // The database, logs and user settings go under LocalApplicationData.
        string dataHome = Directory.CreateTempSubdirectory("protect-app").FullName;
        NameValueCollection appSettings = ConfigurationManager.AppSettings;
        typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(appSettings, false);
        appSettings.Set("releaseMode", releaseMode);
        try
        {
            await InApp(dataHome, async services =>
            {
                var mainWindowViewModel = services.GetRequiredService<MainWindowViewModel>();
                var sideMenu = (SideMenuViewModel)mainWindowViewModel.SideMenuViewModel;
                var deviceManager = services.GetRequiredService<IDeviceManager>();
                // App lists the stored devices in the side menu once the device manager has read them.
                for (int i = 0; i < 50 && SyncJob(deviceManager) == null; i++) await Task.Delay(100);
                await Task.Delay(100);

                Assert.True(mainWindowViewModel.TabBarViewModel.IsVisible);
                Assert.True(mainWindowViewModel.BottomBarViewModel.IsVisible);
                Assert.True(mainWindowViewModel.BurgerMenuViewModel.BurgerMenuButtonEnabled);
                Assert.Equal(seeded, await services.GetRequiredService<IDeviceService>().GetDevice("Y7139836") != null);
                Assert.Equal(seeded, sideMenu.DeviceItemTemplates.Any(x => x.Device.SerialNumber == "Y7139836"));
                return 0;
            });
        }
        finally
        {
            appSettings.Set("releaseMode", "release");
        }
        Assert.True(Directory.Exists(Path.Combine(dataHome, "Protect.DesktopUI", "Database")));
    }

    [Fact]
    public async Task Side_menu_toggle_is_stored_and_a_new_main_window_view_model_reads_it_back()
    {
        await InApp(Directory.CreateTempSubdirectory("protect-app").FullName, services =>
        {
            var main = services.GetRequiredService<MainWindowViewModel>();
            bool visible = main.SideMenuToggleViewModel.IsVisible;
            ((BurgerMenuViewModel)main.BurgerMenuViewModel).ToggleSideMenuVisibility();

            // Read back from the stored user settings, as at the program's next start.
            UserSettings.Reload();
            var next = ActivatorUtilities.CreateInstance<MainWindowViewModel>(services, new SideMenuToggleViewModel());
            Assert.Equal(!visible, next.SideMenuToggleViewModel.IsVisible);
            return Task.FromResult(0);
        });
    }

    /// <summary>
    /// The program's user settings (Settings.Default).
    /// </summary>
    public static ApplicationSettingsBase UserSettings => (ApplicationSettingsBase)typeof(App).Assembly.GetType("Protect.DesktopUI.Settings")!.GetProperty("Default")!.GetValue(null)!;

    /// <summary>
    /// Starts the program headless, runs the action on its UI thread with App's container, then
    /// stops the device link and polling that App started.
    /// </summary>
    public static async Task<T> InApp<T>(string dataHome, Func<IServiceProvider, Task<T>> action)
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
        // App sets its entity rules on the global mapper, which its database keeps.
        BsonMapper globalMapper = BsonMapper.Global;
        BsonMapper.Global = new BsonMapper();
        // ReactiveUI keeps the main-thread scheduler of the first session's dispatcher, which a
        // later session no longer runs; App's start-up work (InitializeDevices) then runs in place.
        ISequencer mainThreadScheduler = RxSchedulers.MainThreadScheduler;
        ISequencer inPlace = new ImmediateSequencer(TimeProvider.System);
        RxSchedulers.MainThreadScheduler = inPlace;
        try
        {
            using HeadlessUnitTestSession session = HeadlessUnitTestSession.StartNew(typeof(AppStartTests));
            return await session.Dispatch(async () =>
            {
                var services = (IServiceProvider)typeof(App)
                    .GetField("serviceProvider", BindingFlags.NonPublic | BindingFlags.Instance)!
                    .GetValue(Application.Current)!;
                Programs.Add(services);
                try
                {
                    return await action(services);
                }
                finally
                {
                    await Stop(services);
                }
            }, CancellationToken.None);
        }
        finally
        {
            BsonMapper.Global = globalMapper;
            // Unless the first session's ReactiveUI set-up replaced it.
            if (RxSchedulers.MainThreadScheduler == inPlace) RxSchedulers.MainThreadScheduler = mainThreadScheduler;
        }
    }

    /// <summary>
    /// The device link keeps its state in statics, so it is stopped as App stops it on exit; the
    /// device manager's polling has no stop of its own: without its timer, a poll in progress does
    /// not start the next one. The link's loop notices the cancellation at its next turn.
    /// </summary>
    public static async Task Stop(IServiceProvider services)
    {
        services.GetRequiredService<ICommunicationService>().CancellationTokenSource.Cancel();
        var deviceManager = services.GetRequiredService<IDeviceManager>();
        SyncJob(deviceManager)?.Stop();
        SyncDeviceJob.SetValue(deviceManager, null);
        await Task.Delay(1000);
    }

    private static readonly FieldInfo SyncDeviceJob = typeof(DeviceManager).GetField("syncDeviceJob", BindingFlags.NonPublic | BindingFlags.Instance)!;

    private static System.Timers.Timer? SyncJob(IDeviceManager deviceManager) => (System.Timers.Timer?)SyncDeviceJob.GetValue(deviceManager);
}

using System.Reflection;
using Avalonia;
using Avalonia.Headless;
using LiteDB;
using Microsoft.Extensions.DependencyInjection;
using Protect.DesktopUI;
using Protect.DesktopUI.ViewModels;
using ReactiveUI.Avalonia;
using Xunit;

// App and InfrastructureTests both set entity rules on LiteDB's process-wide BsonMapper.Global.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Protect.Tests;

public class AppStartTests
{
    /// <summary>
    /// Program.BuildAvaloniaApp with the headless platform in place of the detected one.
    /// </summary>
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>()
        .UseHeadless(new AvaloniaHeadlessPlatformOptions())
        .UseReactiveUI(_ => { });

    [Fact]
    public async Task App_container_builds_the_main_window_view_model_in_dashboard_state()
    {
        // The database, logs and user settings go under LocalApplicationData.
        string dataHome = Directory.CreateTempSubdirectory("protect-app").FullName;
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);

        BsonMapper globalMapper = BsonMapper.Global;
        BsonMapper.Global = new BsonMapper();
        MainWindowViewModel mainWindowViewModel;
        try
        {
            using HeadlessUnitTestSession session = HeadlessUnitTestSession.StartNew(typeof(AppStartTests));
            mainWindowViewModel = await session.Dispatch(() =>
            {
                var services = (IServiceProvider)typeof(App)
                    .GetField("serviceProvider", BindingFlags.NonPublic | BindingFlags.Instance)!
                    .GetValue(Application.Current)!;
                // The device link keeps its state in statics: it is stopped as App stops it on exit.
                services.GetRequiredService<Protect.Architecture.Managers.ICommunicationService>().CancellationTokenSource.Cancel();
                return services.GetRequiredService<MainWindowViewModel>();
            }, CancellationToken.None);
        }
        finally
        {
            BsonMapper.Global = globalMapper;
        }

        Assert.True(mainWindowViewModel.TabBarViewModel.IsVisible);
        Assert.True(mainWindowViewModel.BottomBarViewModel.IsVisible);
        Assert.True(mainWindowViewModel.BurgerMenuViewModel.BurgerMenuButtonEnabled);
        Assert.True(Directory.Exists(Path.Combine(dataHome, "Protect.DesktopUI", "Database")));
    }
}

/*
 * Sets up the desktop application at startup: it builds the dependency-injection container, then
 * opens the main window and ties resource cleanup to application exit. Initialize fills one
 * ServiceCollection through a fixed sequence of Configure methods, builds the provider once, and
 * only then loads localization, optionally seeds a development device, and starts background work.
 * OnFrameworkInitializationCompleted later resolves the main window and its view model from that
 * provider and hooks disposal of the device repository into the exit event. Settings objects are
 * created eagerly and registered through factories, so every resolution returns the same instance.
 * A background task syncs instruction-file metadata with a remote API and reloads the instruction
 * files on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using AutoMapper;
using KellermanSoftware.CompareNetObjects;
using LiteDB;
using LiteDB.Async;
using Microsoft.Extensions.DependencyInjection;
using NLog;
using NLog.Extensions.Logging;
using Protect.Architecture.Commands;
using Protect.Architecture.Configuration;
using Protect.Architecture.DataAccess.Repositories;
using Protect.Architecture.Handlers;
using Protect.Architecture.Managers;
using Protect.Architecture.Models;
using Protect.Architecture.Models.SharePoint;
using Protect.Architecture.Services;
using Protect.DesktopUI.Configuration;
using Protect.DesktopUI.Handlers;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels;
using Protect.DesktopUI.ViewModels.Components;
using Protect.DesktopUI.ViewModels.Dialogs;
using Protect.DesktopUI.ViewModels.DeviceViewModels;
using Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceReadingViewModels;
using Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceConfigurationTabsViewModels;
using Protect.DesktopUI.ViewModels.DeviceViewModels.DipSwitchViewModels;
using Protect.DesktopUI.ViewModels.GuideViewModels;
using Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;
using Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels;
using Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.DipSwitchMode;
using Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode;
using Protect.DesktopUI.ViewModels.GuideViewModels.ServiceGuideViewModels;
using Protect.DesktopUI.ViewModels.GuideViewModels.SharedGuideViewModels;
using Protect.DesktopUI.Views;
using Protect.DeviceCommunication;
using Protect.Infrastructure.Commands.Handlers;
using Protect.Infrastructure.Configuration;
using Protect.Infrastructure.DataAccess.Repositories;
using Protect.Infrastructure.Factories;
using Protect.Infrastructure.Managers;
using Protect.Infrastructure.Mappers;
using Protect.Infrastructure.Services;
using ReactiveUI;
using ReactiveUI.Primitives.Concurrency;
using FileRepository = Protect.Infrastructure.DataAccess.Repositories.FileRepository;

namespace Protect.DesktopUI
{
    /// <summary>
    /// Avalonia application root that owns the service provider for the whole process lifetime.
    /// </summary>
    public class App : Application
    {
        /// <summary>
        /// Assigned only in Initialize once all registrations are complete, so every method that
        /// resolves services must run after that point.
        /// </summary>
        private ServiceProvider serviceProvider = null!;
        /// <summary>
        /// Stays null until ConfigureLogging has run, which is why the startup catch uses a
        /// null-conditional call.
        /// </summary>
        private Logger logger = null!;

        // The constructor is called by Avalonia
        // ReSharper disable once EmptyConstructor
        public App() { }

        /// <summary>
        /// Avalonia calls this before OnFrameworkInitializationCompleted, so the service provider
        /// exists by the time the main window is resolved. Any exception is logged and rethrown,
        /// which aborts startup.
        /// </summary>
        public override void Initialize()
        {
            // Loads the XAML that belongs to this class, such as application styles and resources,
            // before any services are configured.
            AvaloniaXamlLoader.Load(this);

            IServiceCollection services = new ServiceCollection();

            try
            {
                // The returned settings feed the logging and database steps below, so this step
                // has to run first.
                ApplicationSettings appSettings = ConfigureApplicationSettings(services);
                ConfigureReportTemplateSettings(services);
                ConfigureDomainSettings(services);
                // The class logger is fetched only after this call, so it picks up the file
                // targets configured here.
                ConfigureLogging(services, appSettings);
                logger = LogManager.GetCurrentClassLogger();
                // Needs the connection string from the application settings, and the LiteDB
                // mapping it configures must be in place before any repository touches the
                // database.
                ConfigureDatabase(services, appSettings);
                ConfigureServices(services);
                ConfigureMappers(services);
                ConfigureViewModels(services);
                ConfigureViews(services);
                // Only ensures a stored collection is present; it does not touch the container.
                SetupUserStoredSettings();

                // Registrations made after this call would not be visible, so all Configure
                // methods must come before it.
                serviceProvider = services.BuildServiceProvider();

                try
                {
                    // Initialize Localization must only run after the service provider is built
                    Localizer.Instance.InitializeSettings(appSettings);
                    // A failure in settings or language loading is logged but does not stop
                    // startup, and the UI then runs with whatever language state the localizer
                    // has.
                    LoadLanguage();
                }
                catch (Exception e)
                {
                    // The logger is already configured at this point, because ConfigureLogging ran
                    // before the provider was built.
                    logger.Error(e);
                }

                // Seeds the DB with a device if environment is chosen to be DEBUG.
                if (ConfigurationManager.AppSettings.AllKeys.Any(x =>
                    x is not null && x.Equals("releaseMode", StringComparison.OrdinalIgnoreCase)))
                {
                    // Seeding runs only when the value equals "debug", ignoring case. Wait blocks
                    // startup until seeding finishes, and a failure surfaces wrapped in an
                    // AggregateException that the outer catch logs and rethrows.
                    string? releaseMode = ConfigurationManager.AppSettings["releaseMode"];
                    if (releaseMode is not null && releaseMode.Equals("debug", StringComparison.OrdinalIgnoreCase))
                        Task.Run(SeedDevData).Wait();
                }

                // Not awaited, so startup continues at once and an exception thrown inside this
                // task never reaches the catch below.
                Task.Run(CheckForFileUpdates);

                // Start of background processes that need to run after the application is initialized and visible
                RxSchedulers.MainThreadScheduler.Schedule(InitializeDevices);
            }
            catch (Exception e)
            {
                // The null-conditional covers failures that happen before the logger has been
                // created.
                logger?.Error(e, "Error on startup.");
                throw;
            }
        }

        /// <summary>
        /// Runs after Initialize, so the provider is built. Window setup happens only under the
        /// classic desktop lifetime; other lifetimes get no main window from this method.
        /// </summary>
        public override void OnFrameworkInitializationCompleted()
        {
            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                // MainWindow and its view model are both singletons, so this window and view model
                // are the same instances any other consumer receives.
                MainWindow? mainWindow = serviceProvider.GetService<MainWindow>();
                MainWindowViewModel? mainWindowViewModel = serviceProvider.GetService<MainWindowViewModel>();
                mainWindow.DataContext = mainWindowViewModel;
                desktop.MainWindow = mainWindow;

                // Hooks disposal into the same lifetime whose main window was just set.
                EnsureProperShutdown(desktop);
            }

            base.OnFrameworkInitializationCompleted();
        }

        /// <summary>
        /// Resolves both singletons now and captures them in the exit handler. On exit it disposes
        /// the repository and cancels the communication service's token source, which signals any
        /// work observing that token to stop.
        /// </summary>
        private void EnsureProperShutdown( IControlledApplicationLifetime lifeTime )
        {
            IDeviceRepository repository = serviceProvider.GetService<IDeviceRepository>();
            ICommunicationService communicationService = serviceProvider.GetService<ICommunicationService>();

            lifeTime.Exit += (_, _) =>
            {
                repository?.Dispose();
                communicationService?.CancellationTokenSource.Cancel();
            };
        }

        /// <summary>
        /// Builds the per-user data folder, for example LocalApplicationData/&lt;assembly
        /// name&gt;/Database/protect.db, and registers one shared settings instance.
        /// </summary>
        private static ApplicationSettings ConfigureApplicationSettings(IServiceCollection services)
        {
            // The assembly name both names the data folder and appears in resource URIs, so a
            // missing name stops startup here.
            string appName = typeof(App).Assembly.GetName().Name ?? 
                             throw new NullReferenceException("Failed to resolve assembly name of the main application.");
            // Per-user local data folder, which the logging setup also uses as the parent of the
            // Logs directory.
            string appDataFolder = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), appName);
            string dbFolder = Path.Combine(appDataFolder, "Database");
            string dbPath = Path.Combine(dbFolder, "protect.db");

            // Creates the Database folder and any missing parents, and does nothing if they
            // already exist, so LiteDB can create the file on first run.
            Directory.CreateDirectory(dbFolder);
            // LiteDB shared connection mode is used rather than its default direct mode.
            string connectionString = $"Filename={dbPath};Password=DB_PASSWORD_PLACEHOLDER;connection=shared";
            
            var appSettings = new ApplicationSettings(appDataFolder, connectionString, Settings.Default.Apikey, Settings.Default.ProxyAPIBaseUrl);
            // Registered as transient, but the factory returns the one captured instance, so every
            // resolution yields the same object.
            services.AddTransient<IApplicationSettings, ApplicationSettings>(_ => appSettings);

            return appSettings;
        }
        
        /// <summary>
        /// Template paths are avares URIs, which Avalonia resolves to resources embedded in the
        /// application assembly.
        /// </summary>
        private static ReportsSettings ConfigureReportTemplateSettings(IServiceCollection services)
        {
            string appName = typeof(App).Assembly.GetName().Name ?? 
                             throw new NullReferenceException("Failed to resolve assembly name of the main application.");
            string serviceTemplateFile = $"avares://{appName}/Assets/Templates/ServiceReport/PROTECT_ServiceCheckTemplate.htm";
            string dipModeInstallationTemplateFile = $"avares://{appName}/Assets/Templates/DipSwitchModeInstallationReport/PROTECT_InstallationReportTemplate_DIP.htm";
            string pcModeInstallationTemplateFile = $"avares://{appName}/Assets/Templates/PcModeInstallationReport/PROTECT_InstallationReportTemplate_PC.htm";
            
            // The constructor takes the PC-mode path before the DIP-mode path, the reverse of the
            // declaration order above.
            var reportsSettings = new ReportsSettings(serviceTemplateFile, pcModeInstallationTemplateFile, dipModeInstallationTemplateFile);
            services.AddTransient<IReportsSettings, ReportsSettings>(_ => reportsSettings);

            return reportsSettings;
        }
        
        /// <summary>
        /// Spans are computed from the current local time at startup and stay fixed for the rest of
        /// the session.
        /// </summary>
        private static DomainSettings ConfigureDomainSettings(IServiceCollection services)
        {
            DateTime now = DateTime.Now;
            // Calendar-based spans vary: one year ahead is 365 or 366 days depending on whether a
            // leap day falls in that year, and two years ahead is 730 or 731 days.
            var domainSettings = new DomainSettings(
                nextServiceSpan: now.AddYears(1) - now,
                upcomingServiceSpan: TimeSpan.FromDays(30),
                batteryLifeSpan: now.AddYears(2) - now,
                fluidContainerLifeSpan: now.AddYears(2) - now,
                defaultFireAlarmDelay: 5,
                defaultMaintainFog: 5,
                minimumVisibility: 50);
            // Same pattern as the other settings: transient registration, but always the single
            // instance built above.
            services.AddTransient<IDomainSettings, DomainSettings>(_ => domainSettings);

            return domainSettings;
        }

        // List all services used in the application
        private static void ConfigureServices(IServiceCollection services)
        {
            // Avalonia 12 keeps its locator private, so the container gets its own standard asset
            // loader. It is created once and exposed through the container.
            Avalonia.Platform.IAssetLoader assetLoader = new Avalonia.Platform.StandardAssetLoader();
            // Singleton factory returning the instance created just above, so every consumer
            // shares this one loader.
            services.AddSingleton<Avalonia.Platform.IAssetLoader>(_ => assetLoader);

            // Singleton, and the same instance is disposed by the exit handler set up in
            // EnsureProperShutdown.
            services.AddSingleton<IDeviceRepository, DeviceRepository>();
            services.AddSingleton<IFileRepository, FileRepository>();

            services.AddSingleton<IDeviceService, DeviceService>();

            // Singleton whose CancellationTokenSource is cancelled on application exit.
            services.AddSingleton<ICommunicationService, CommunicationService>();

            services.AddSingleton<IDeviceManager, DeviceManager>();

            services.AddSingleton<IDeviceLogHandler, DeviceLogHandler>();

            services.AddSingleton<IMailApiService, MailApiService>();

            services.AddSingleton<IReportService, ReportService>();

            services.AddSingleton<IReportWriterService, ReportWriterService>();

            services.AddSingleton<IInstructionsService, InstructionsService>();
            
            services.AddSingleton<IFirmwareService, FirmwareService>();

            services.AddSingleton<IInstallerService, InstallerService>();
            
            // Native methods
            services.AddSingleton<IClass_FCComm, Class_FCComm>();

            // Comparison between two objects
            CompareLogic compareLogic = CompareLogicSetup.CreateCompareLogic();
            // Comparison settings are built once and shared, even though the registration is
            // transient.
            services.AddTransient<ICompareLogic, CompareLogic>(_ => compareLogic);
            
            // Every handler below is registered under the same interface. Resolving
            // IEnumerable<ICommandHandler> yields all of them in registration order, while
            // resolving a single ICommandHandler yields only the last one registered.
            services.AddSingleton<ICommandHandlerLocator, CommandHandlerLocator>();
            services.AddSingleton<ICommandHandler, MandatoryShotCommandHandler>();
            services.AddSingleton<ICommandHandler, IdentityCommandHandler>();
            services.AddSingleton<ICommandHandler, TamperCommandHandler>();
            services.AddSingleton<ICommandHandler, IRTamperCommandHandler>();
            services.AddSingleton<ICommandHandler, BuzzerCommandHandler>();
            services.AddSingleton<ICommandHandler, PolarityCommandHandler>();
            services.AddSingleton<ICommandHandler, EnergyModeCommandHandler>();
            services.AddSingleton<ICommandHandler, FireAlarmBlockShotCommandHandler>();
            services.AddSingleton<ICommandHandler, ServiceModeCommandHandler>();
            services.AddSingleton<ICommandHandler, OptionalShotCommandHandler>();
            services.AddSingleton<ICommandHandler, ServiceDateCommandHandler>();
            services.AddSingleton<ICommandHandler, ClockCommandHandler>();
            services.AddSingleton<ICommandHandler, IPConfigCommandHandler>();
            services.AddSingleton<ICommandHandler, RelayTestCommandHandler>();

            // Transient, so each resolution, including the one in CheckForFileUpdates, creates a
            // new API service.
            services.AddTransient<IProxyApiService, ProxyApiService>();
        }

        // Register all the mapper services
        private static void ConfigureMappers(IServiceCollection services)
        {
            // The mapper configuration is built once here, and every IMapper resolution returns
            // this instance.
            Mapper mapper = AutoMapperFactory.CreateMapper();
            services.AddTransient<IMapper>(_ => mapper);
            services.AddTransient<IDeviceMapper, DeviceMapper>();
        }

        /// <summary>
        /// Changes LiteDB's global BsonMapper, which affects every LiteDB mapper that uses the
        /// global instance, so this must run before any device is stored or read.
        /// </summary>
        private static void ConfigureDatabase(IServiceCollection serviceCollection, IApplicationSettings applicationSettings)
        {
            BsonMapper liteDbMapper = BsonMapper.Global;

            // Exclude when mapping
            liteDbMapper.Entity<Device>()
                .Ignore(x => x.Logs);

            // SerialNumber serves as the document key, so storing a device whose serial number
            // already exists targets the existing record.
            liteDbMapper.Entity<Device>()
                .Id(x => x.SerialNumber, autoId: true);
            
            // The database is opened eagerly at registration time rather than on first resolution,
            // and the singleton factory hands out this one instance.
            var db = new LiteDatabaseAsync(applicationSettings.DbConnectionString);
            serviceCollection.AddSingleton<ILiteDatabaseAsync>(_ => db);
        }

        /// <summary>
        /// Writes three log files under UserDataDirectory/Logs and registers the same NLog
        /// configuration with Microsoft.Extensions.Logging.
        /// </summary>
        private static void ConfigureLogging(IServiceCollection services, IApplicationSettings applicationSettings)
        {
            LogManager.Setup()
                .LoadConfiguration(builder =>
                {
                    string logDir = Path.Combine(applicationSettings.UserDataDirectory, "Logs");
                    const string LoggerFilter = "DeviceLogHandler";
                    // Events from this logger name go only to localization.txt, because the two
                    // general rules below ignore it.
                    string localizerFullName =  typeof(Localizer).FullName;
                    
                    // Logging is primarily to be used for debugging production issues and basic recreation of problems. This means
                    // it should have minimal sensitive information, mostly information about user actions and locations in the UI.
                    
                    // General log for Info and above. Also filtering out messages from localization parser and DeviceLogHandler.
                    builder.ForLogger()
                        .FilterDynamicIgnore(info => info.LoggerName is not null
                                                     && info.LoggerName == localizerFullName
                                                     || info.LoggerName.StartsWith(LoggerFilter))
                        .FilterMinLevel(LogLevel.Info)
                        .WriteToFile(Path.Combine(logDir, "log.txt"));
                    
                    // Debug log only for Debug. Also filtering out messages from localization parser.
                    builder.ForLogger()
                        .FilterDynamicIgnore(info => info.LoggerName is not null
                                                     && info.LoggerName == localizerFullName
                                                     || info.LoggerName.StartsWith(LoggerFilter))
                        .FilterMinLevel(LogLevel.Debug)
                        .FilterMaxLevel(LogLevel.Debug)
                        .WriteToFile(Path.Combine(logDir, "debug.txt"));
                    
                    // Localization log for Info and above from the localization parser only.
                    // This will be a list of all the actions taken by the localization parser.
                    builder.ForLogger(localizerFullName)
                        .FilterMinLevel(LogLevel.Info).WriteToFile(Path.Combine(logDir, "localization.txt"));

                    // Registered inside the callback so the Microsoft logging bridge uses exactly
                    // the rules built above. Under these rules, loggers whose names start with
                    // DeviceLogHandler are written to none of the three files.
                    services.AddLogging(logBuilder => logBuilder.AddNLog(builder.Configuration));
                });
        }

        /// <summary>
        /// Singleton, so the window resolved at startup is the only MainWindow the container ever
        /// returns.
        /// </summary>
        private static void ConfigureViews(IServiceCollection services)
        {
            services.AddSingleton<MainWindow>();
        }

        /// <summary>
        /// Singleton view models share state across every view that resolves them, while transient
        /// ones are created anew for each resolution, so each guide step or tab gets its own
        /// instance.
        /// </summary>
        private static void ConfigureViewModels(IServiceCollection services)
        {
            // ViewModels
            services.AddSingleton<MainWindowViewModel>();
            // A single shared device view model, which the optional shot view models below receive
            // through their constructors.
            services.AddSingleton<IDeviceViewModel, DeviceViewModel>();

            // Dialogs
            services.AddSingleton<INewDeviceDialogViewModel, NewDeviceDialogViewModel>();
            services.AddSingleton<ISideMenuViewModel, SideMenuViewModel>();
            services.AddSingleton<ISideMenuToggleViewModel, SideMenuToggleViewModel>();
            services.AddSingleton<IBurgerMenuViewModel, BurgerMenuViewModel>();
            
            services.AddSingleton<IMandatoryShotConfigViewModel, MandatoryShotConfigViewModel>();
            services.AddSingleton<IBottomBarViewModel, BottomBarViewModel>();
            services.AddSingleton<IInstructionsViewModel, InstructionsViewModel>();
            // Two singleton registrations under one interface, numbered 1 and 2. A single
            // GetService call returns only the second one, while resolving the enumerable returns
            // both in order.
            services.AddSingleton<IOptionalShotConfigViewModel>(x =>
                new OptionalShotConfigViewModel(x.GetService<IDeviceViewModel>()) { ShotConfigNumber = 1 });
            services.AddSingleton<IOptionalShotConfigViewModel>(x =>
                new OptionalShotConfigViewModel(x.GetService<IDeviceViewModel>()) { ShotConfigNumber = 2 });

            // The remaining registrations are transient, so each consumer gets a fresh instance
            // with no state carried over from an earlier one.
            services.AddTransient<IConfigurationPcModeViewModel, ConfigurationPcModeViewModel>();
            services.AddTransient<IConfigurationDipSwitchViewModel, ConfigurationDipSwitchViewModel>();
            services.AddTransient<ILogViewModel, LogViewModel>();
            services.AddTransient<IMonitoringViewModel, MonitoringViewModel>();
            services.AddTransient<IReportsViewModel, ReportsViewModel>();
            services.AddTransient<IDiagnosticsViewModel, DiagnosticsViewModel>();
            services.AddTransient<ITabBarViewModel, TabBarViewModel>();
            services.AddTransient<IDeviceStatusViewModel, DeviceStatusViewModel>();
            services.AddTransient<IDeviceConfigSummaryViewModel, DeviceConfigSummaryViewModel>();
            services.AddTransient<IDeviceInfoViewModel, DeviceInfoViewModel>();
            services.AddTransient<IDeviceReadingViewModel, DeviceReadingViewModel>();
            services.AddTransient<IBatteryReadingViewModel, BatteryReadingViewModel>();
            services.AddTransient<IRadiatorReadingViewModel, RadiatorReadingViewModel>();
            services.AddTransient<IFluidReadingViewModel, FluidReadingViewModel>();
            services.AddTransient<IShotConfigSummaryViewModel, ShotConfigSummaryViewModel>();
            services.AddTransient<IDeviceConfigurationViewModel, DeviceConfigurationViewModel>();
            services.AddTransient<IConfigurationProfilesTabViewModel, ConfigurationProfilesTabViewModel>();
            services.AddTransient<IDipSwitchOverviewViewModel, DipSwitchOverviewViewModel>();
            services.AddTransient<IDeviceErrorsViewModel, DeviceErrorsViewModel>();
            
            services.AddTransient<ICompanyInfoGuideViewModel, CompanyInfoGuideViewModel>();
            services.AddTransient<IIdentityGuideViewModel, IdentityGuideViewModel>();
            services.AddTransient<IInputTestGuideViewModel, InputTestGuideViewModel>();
            services.AddTransient<IRelayTestGuideViewModel, RelayTestGuideViewModel>();
            services.AddTransient<IServiceModeGuideViewModel, ServiceModeGuideViewModel>();
            services.AddTransient<IFluidContainerGuideViewModel, FluidContainerGuideViewModel>();
            services.AddTransient<IInstallBatteryGuideViewModel, InstallBatteryGuideViewModel>();
            
            services.AddTransient<IServiceGuideViewModel, ServiceGuideViewModel>();
            services.AddTransient<IServiceGuideOuterInspectionViewModel, ServiceGuideOuterInspectionViewModel>();
            services.AddTransient<IServiceGuideInnerInspectionViewModel, ServiceGuideInnerInspectionViewModel>();
            services.AddTransient<IServiceGuideFluidViewModel, ServiceGuideFluidViewModel>();
            services.AddTransient<IServiceGuideBatteryViewModel, ServiceGuideBatteryViewModel>();
            services.AddTransient<IServiceGuideErrorsView, ServiceGuideErrorsView>();
            services.AddTransient<IServiceGuideTamperViewModel, ServiceGuideTamperViewModel>();
            services.AddTransient<IServiceGuideInputTestViewModel, ServiceGuideInputTestViewModel>();
            services.AddTransient<IServiceGuideTestShotViewModel, ServiceGuideTestShotViewModel>();

            services.AddTransient<IDipConfigurationGuideViewModel, DipConfigurationGuideViewModel>();
            services.AddTransient<IDipGuideBuzzerViewModel, DipGuideBuzzerViewModel>();
            services.AddTransient<IDipGuideEnergySavingViewModel, DipGuideEnergySavingViewModel>();
            services.AddTransient<IDipGuideFireAlarmDelayViewModel, DipGuideFireAlarmDelayViewModel>();
            services.AddTransient<IDipGuideFogAmountViewModel, DipGuideFogAmountViewModel>();
            services.AddTransient<IDipGuideTriggerViewModel, DipGuideTriggerViewModel>();
            services.AddTransient<IDipGuideVisibilityTestViewModel, DipGuideVisibilityTestViewModel>();

            services.AddTransient<IPcConfigurationGuideViewModel, PcConfigurationGuideViewModel>();
            services.AddTransient<IInstallationGuideViewModel, InstallationGuideViewModel>();

            services.AddTransient<IPcGuideConfigApproachViewModel, PcGuideConfigApproachViewModel>();
            services.AddTransient<IPcGuideTriggerLevelsViewModel, PcGuideTriggerLevelsViewModel>();
            services.AddTransient<IPcGuideMandatoryShotViewModel, PcGuideMandatoryShotViewModel>();
            services.AddTransient<IPcGuideOptionalShotViewModel, PcGuideOptionalShotViewModel>();
            services.AddTransient<IPcGuideConfigProfileViewModel, PcGuideConfigProfileViewModel>();
            services.AddTransient<IPcGuideVisibilityTestViewModel, PcGuideVisibilityTestViewModel>();
            services.AddTransient<IPcGuideExternalTamperViewModel, PcGuideExternalTamperViewModel>();
            services.AddTransient<IPcGuideInternalTamperViewModel, PcGuideInternalTamperViewModel>();
            services.AddTransient<IPcGuideFireAlarmViewModel, PcGuideFireAlarmViewModel>();
            services.AddTransient<IPcGuideEnergySavingViewModel, PcGuideEnergySavingViewModel>();
            services.AddTransient<IPcGuideBuzzerViewModel, PcGuideBuzzerViewModel>();
            
            // Singleton, unlike the other instruction view models, so every consumer shares one
            // instance.
            services.AddSingleton<IGuideInstructionsViewModel, GuideInstructionsViewModel>();
            services.AddTransient<IFluidContainerInstructionsViewModel, FluidContainerInstructionsViewModel>();
            services.AddTransient<IBatteryInstructionsViewModel, BatteryInstructionsViewModel>();
            services.AddTransient<IWallMountInstructionsViewModel, WallMountInstructionsViewModel>();
            services.AddTransient<ICeilingMountInstructionsViewModel, CeilingMountInstructionsViewModel>();
            services.AddTransient<IHiddenCeilingMountInstructionsViewModel, HiddenCeilingMountInstructionsViewModel>();
            services.AddTransient<IWiringStandardInstructionsViewModel, WiringStandardInstructionsViewModel>();
            services.AddTransient<IWiringPanicInstructionsViewModel, WiringPanicInstructionsViewModel>();

            services.AddTransient<IDipSwitchEnergySavingViewModel, DipSwitchEnergySavingViewModel>();
            services.AddTransient<IDipSwitchFogAmountViewModel, DipSwitchFogAmountViewModel>();
            services.AddTransient<IDipSwitchTriggerViewModel, DipSwitchTriggerViewModel>();
            services.AddTransient<IDipSwitchFireAlarmDelayViewModel, DipSwitchFireAlarmDelayViewModel>();
            services.AddTransient<IDipSwitchBuzzerViewModel, DipSwitchBuzzerViewModel>();

            services.AddTransient<IFogAmountTableViewModel, FogAmountTableViewModel>();

            services.AddTransient<ITestShotButtonViewModel, TestShotButtonViewModel>();

            services.AddTransient<IDeviceErrorDialogViewModel, DeviceErrorDialogViewModel>();
        }

        /// <summary>
        /// Runs before the provider is built and only ensures KnownDevices is not null; it does not
        /// save the settings.
        /// </summary>
        public void SetupUserStoredSettings()
        {
            Settings settings = Settings.Default;

            if (settings.KnownDevices == null)
                settings.KnownDevices = new();
        }

        /// <summary>
        /// Picks the language in priority order: the language saved in the localization config,
        /// then the OS UI culture, then the default. The culture match is exact, so with "de-DE"
        /// available a UI culture of "de-DE" loads it, but "de" or "de-AT" falls through to the
        /// default.
        /// </summary>
        private static void LoadLanguage()
        {
            string[] availableLocalizations = Localizer.Instance.AvailableLocalizations();
            LocalizationConfig? config = Localizer.Instance.ReadConfig();
            // A saved language that is no longer among the available localizations is ignored, and
            // selection falls through to the system culture.
            if (config?.CurrentLocalization != null && availableLocalizations.Contains(config.CurrentLocalization))
            {
                Localizer.Instance.LoadLanguage(config.CurrentLocalization);
                return;
            }

            string currentSystemCulture = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
            if (availableLocalizations.Contains(currentSystemCulture))
            {
                Localizer.Instance.LoadLanguage(currentSystemCulture);
                return;
            }

            Localizer.Instance.LoadDefaultLanguage();
        }

        /// <summary>
        /// Scheduled onto the main thread scheduler from Initialize, so it runs after startup and
        /// on the UI thread. The device manager finishes initializing before the side menu is
        /// initialized.
        /// </summary>
        private async void InitializeDevices()
        {
            IDeviceManager deviceManager = serviceProvider.GetService<IDeviceManager>();
            await deviceManager.Initialize();

            ISideMenuViewModel sideMenuVm = serviceProvider.GetService<ISideMenuViewModel>();
            sideMenuVm.Initialize();
        }
        
        /// <summary>
        /// Replaces any stored device that has the mock device's serial number, so each debug start
        /// begins with a fresh copy of the mock device.
        /// </summary>
        private async Task SeedDevData()
        {
            IDeviceService? deviceService = serviceProvider.GetService<IDeviceService>();
            Device? device = MockDataFactory.CreateMockDevice();
            
            // Removing the existing record first means the subsequent store inserts a new document
            // rather than meeting the existing serial-number key.
            Device? foundDevice = await deviceService.GetDevice(device.SerialNumber);
            
            if (foundDevice is not null) 
                await deviceService.RemoveDevice(foundDevice);
            await deviceService.StoreDevice(device);
        }

        /// <summary>
        /// Runs on a thread-pool thread. With no local metadata it downloads every file and stores
        /// all metadata; otherwise it asks the API which files changed and downloads and upserts
        /// only those. Either way, instruction files are then reloaded on the UI thread.
        /// </summary>
        private async Task CheckForFileUpdates()
        {
            IFileRepository? fileRepository = serviceProvider.GetService<IFileRepository>();
            IProxyApiService apiService = serviceProvider.GetService<IProxyApiService>();
            IInstructionsViewModel instructionsViewModel = serviceProvider.GetService<IInstructionsViewModel>();

            // When this desktop installer folder is missing, the metadata collection is cleared,
            // so the empty-metadata branch below downloads everything again.
            string folder = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.DesktopDirectory ), "IntelliSuite 2 Installer" );
            if ( !Directory.Exists( folder ) )
            {
                await fileRepository.DeleteCollection();
            }

            // Get the local FileUpdates that will be used for update comparison
            IEnumerable<FileUpdate> localFileUpdates = await fileRepository.AllAsync();

            // If there's no local file metadata, get it from the API
            if (!localFileUpdates.Any())
            {
                // A null result throws, which ends this background task without reaching the
                // startup catch in Initialize.
                var metadata = await apiService.GetAllFileMetaData();

                if (metadata == null)
                    throw new InvalidOperationException("Could not get metadata from SharePoint API");

                // Wraps the full metadata list as an update response so the same download routine
                // serves both a first sync and later updates.
                await apiService.DownloadUpdatedFiles(new UpdateResponse { FileUpdates = metadata });
                // Metadata is stored only after the download call returns, so an exception during
                // download leaves the collection empty and the next start tries the full download
                // again.
                await fileRepository.CreateAsync(metadata);
                
                // Posted to the UI thread because this method runs on a thread-pool thread and the
                // view model is UI-bound.
                Avalonia.Threading.Dispatcher.UIThread.Post(() => instructionsViewModel.LoadInstructionFiles());
            }
            else
            {
                // A null response means nothing was updated, so the method returns without
                // downloading or reloading.
                var updateResponse = await apiService.CheckForUpdates(localFileUpdates);
                
                if (updateResponse is null)
                    return;
            
                await apiService.DownloadUpdatedFiles(updateResponse);
            
                // Upserts each changed entry, adding new ones and replacing existing ones, after
                // its files have been downloaded.
                foreach (FileUpdate fileUpdate in updateResponse.FileUpdates)
                    await fileRepository.UpsertAsync(fileUpdate);

                // Reloads instruction files only after at least one update was processed, again on
                // the UI thread.
                Avalonia.Threading.Dispatcher.UIThread.Post(() => instructionsViewModel.LoadInstructionFiles());
            }
        }
    }
}

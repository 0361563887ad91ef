/*
 * Registers the desktop application's services with Microsoft dependency injection and returns the
 * same collection, so calls can be chained. Logging goes to NLog, configured from the nlog.config
 * file. Nearly every registration is a singleton, so each view model, handler and manager is
 * created once and shared by everything that resolves it. DialogHandler, for example, receives the
 * same DialogViewModel instance that other consumers get.
 */
using Avalonia.Collections;
using Avalonia.Controls;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NLog.Extensions.Logging;
using Protect.Architecture;
using Protect.Architecture.Converters;
using Protect.Architecture.Handlers;
using Protect.Architecture.Managers;
using Protect.Architecture.Models;
using Protect.Architecture.ViewHandlers;
using Protect.DesktopUI.Handlers;
using Protect.DesktopUI.Managers;
using Protect.DesktopUI.ViewHandlers;
using Protect.DesktopUI.ViewModels;
using Protect.DesktopUI.Views;
using Protect.DeviceCommunication.Converters;
using Protect.DeviceCommunication.Devices;
using Protect.DeviceCommunication.Parsers;

namespace Protect.DesktopUI.Configuration
{
    public static class ServiceConfiguration
    {
        public static IServiceCollection RegisterServices(this IServiceCollection serviceCollection)
        {
            // ClearProviders removes the default logging providers first, so messages at
            // Information level and above reach NLog alone.
            serviceCollection.AddLogging(builder =>
            {
                builder
                .ClearProviders()
                .SetMinimumLevel(LogLevel.Information)
                .AddNLog("nlog.config");
            });

            // Because an existing instance is registered, every consumer that asks for
            // AvaloniaList<object> shares this one list.
            serviceCollection.AddSingleton<AvaloniaList<object>>(new AvaloniaList<object>());

            // Devices
            serviceCollection.AddSingleton<Protect.DeviceCommunication.Devices.IDevice, Spectra>();
            // Each AddSingleton call that names an implementation type keeps its own instance. The
            // two Spectra registrations therefore do not hand out one shared object.
            serviceCollection.AddSingleton<IDevice, Spectra>();

            // Managers
            serviceCollection.AddSingleton<ICommunicationService, CommunicationService>();
            serviceCollection.AddSingleton<IDeviceManager, Architecture.Managers.DeviceManager>();

            // Handlers
            serviceCollection.AddSingleton<IDialogHandler, DialogHandler>();
            // Because this view is registered as a singleton, the same SettingsView object is
            // returned on every resolve.
            serviceCollection.AddSingleton<Architecture.ViewHandlers.ISettingsView, SettingsView>();
            serviceCollection.AddSingleton<IDeviceLogHandler, DeviceLogHandler>();

            // View Models
            serviceCollection.AddSingleton<MainWindowViewModel>();
            serviceCollection.AddSingleton<OverviewViewModel>();
            serviceCollection.AddSingleton<AccessoriesViewModel>();
            serviceCollection.AddSingleton<LogoViewModel>();
            serviceCollection.AddSingleton<DevicesViewModel>();
            serviceCollection.AddSingleton<DeviceViewModel>();
            serviceCollection.AddSingleton<SettingsViewModel>();
            serviceCollection.AddSingleton<DialogViewModel>();
            serviceCollection.AddSingleton<StatusViewModel>();
            serviceCollection.AddSingleton<MenuViewModel>();

            // Additional
            serviceCollection.AddSingleton<DeviceConverter>();
            serviceCollection.AddSingleton<DevicesConverter>();
            // CreateCompareLogic runs once, here at registration, and that single configured
            // instance is shared.
            serviceCollection.AddSingleton(CompareLogicSetup.CreateCompareLogic());
            serviceCollection.AddSingleton<INotificationMessageManager, NotificationMessageManager>();
            serviceCollection.AddSingleton<IUsbMessageParser, UsbMessageParser>();

            return serviceCollection;
        }
    }
}

using System;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using ReactiveUI.Avalonia;
using NLog;

namespace Protect.DesktopUI
{
	internal class Program
	{
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

		// Initialization code. Don't use any Avalonia, third-party APIs or any
		// SynchronizationContext-reliant code before AppMain is called: things aren't initialized
		// yet and stuff might break.
		[STAThread]
		public static void Main(string[] args)
		{
			// Subscribed before the app starts so task exceptions raised during startup are also
			// logged.
			TaskScheduler.UnobservedTaskException += UnhandledException;

			try
			{
				BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);
			}
			catch (Exception e)
			{
				Logger.Fatal(e);

				// Rethrown after logging so a fatal error still ends the process.
				throw;
			}
			finally
			{
				// Flushes buffered NLog targets on every exit path, including after a fatal error.
				LogManager.Shutdown();
			}
		}

		// Avalonia configuration, don't remove; also used by visual designer.
		public static AppBuilder BuildAvaloniaApp()
			=> AppBuilder.Configure<App>()
				.UsePlatformDetect()
				.LogToTrace()
				.UseReactiveUI(_ => { });

		private static void UnhandledException(object? sender, UnobservedTaskExceptionEventArgs e)
		{
			Logger.Error(e.Exception);
		}
	}
}

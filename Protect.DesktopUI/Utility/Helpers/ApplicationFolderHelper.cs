/*
 * Resolves a per-user local application data folder named after the App assembly, and a
 * ConfigProfiles folder beneath it that is created on demand.
 */
namespace Protect.DesktopUI.Utility.Helpers;

using System;
using System.IO;

internal class ApplicationFolderHelper
{
	public static string GetAppDataFolderPath()
	{
		string? assemblyName = typeof(App).Assembly.GetName().Name;

		if (assemblyName == null)
		{
			throw new NullReferenceException("Failed to resolve assembly name of the main application.");
		}

		return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), assemblyName);
	}

	public static string GetConfigProfileFolder()
	{
		var path = Path.Combine(GetAppDataFolderPath(), "ConfigProfiles");
		// Creates any missing directories and leaves an existing one untouched, so calling this
		// repeatedly is harmless.
		Directory.CreateDirectory(path);
		return path;
	}
}

/*
 * Reports whether a firmware version reaches a feature's version. The result is true when the
 * feature version is older than, or not different from, the current version, and false for null.
 */
using Protect.Architecture.Models;

namespace Protect.DesktopUI.Utility.Helpers;
public static class FeatureToggleHelper
{
	public static bool FeatureToggleFirmware(FirmwareVersion? currentVersion, int Major, int Minor = 0, int Build = 0)
	{
		FirmwareVersion featureVersion = new(Major, Minor, Build);

		if (currentVersion == null)
		{
			return false;
		}
		return featureVersion.IsOlderThan(currentVersion) || !featureVersion.IsDifferentFrom(currentVersion);
	}
}

/*
 * Fixed compile-time switches; of the three, only the IP tab view is on.
 */
namespace Protect.DesktopUI
{
	internal static class FeatureFlags
	{
		public static bool ConfigurationProfiles { get; } = false;
		public static bool BuzzerTabView { get; } = false;

		public static bool IPTabView { get; } = true;
	}
}

/*
 * Four guide pages, whose underlying values run from 0 to 3 in the order declared.
 */
namespace Protect.DesktopUI.ViewModels.Enums;

public enum InstallationGuidePage
{
    Mounting,
    Wiring,
    Approach,
    Configuration
}

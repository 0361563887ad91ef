/*
 * Two ways to configure: by hand or from a profile.
 */
namespace Protect.DesktopUI.ViewModels.Enums;

public enum ConfigApproach
{
    Manual,
    Profile
}

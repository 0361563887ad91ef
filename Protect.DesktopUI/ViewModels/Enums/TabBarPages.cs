/*
 * Five tab bar pages, whose underlying values run from 0 to 4 in the order declared.
 */
namespace Protect.DesktopUI.ViewModels.Enums;

public enum TabBarPages
{
    Monitoring,
    Configuration,
    Log,
    Reports,
    Instructions
}

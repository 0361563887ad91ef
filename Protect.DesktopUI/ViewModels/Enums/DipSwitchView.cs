/*
 * Five DipSwitchView pages, from which IDipSwitchOverviewViewModel holds the current selection.
 */
namespace Protect.DesktopUI.ViewModels.Enums;

public enum DipSwitchView
{
    EnergySaving,
    FogAmount,
    Trigger,
    FireAlarmDelay,
    Buzzer
}

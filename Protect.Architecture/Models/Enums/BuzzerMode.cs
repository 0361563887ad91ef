/*
 * Buzzer settings: Off = 0, OffWhenArmed = 1 and On = 2.
 */
namespace Protect.Architecture.Models.Enums
{
    public enum BuzzerMode
    {
        Off = 0,
        OffWhenArmed,
        On
    }
}

/*
 * Byte indicator modes; OFF aliases IND_MODE_OFF, so both equal 2.
 */
namespace Protect.DeviceCommunication.Architecture.Models.Enums
{
    public enum IndicatorModes : byte
    {
        ON = 0,
        INDICATOR_MODE_OFF_WHEN_ARMED = 1,
        IND_MODE_OFF = 2,
        OFF = IND_MODE_OFF
    }
}

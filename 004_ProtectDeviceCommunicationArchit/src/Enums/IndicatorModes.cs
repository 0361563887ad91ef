namespace Protect.DeviceCommunication.Architecture.Models.Enums
{
    /// <summary>
    /// Use 0 for an indicator that is always on.
    /// </summary>
    public enum IndicatorModes : byte
    {
        INDICATOR_MODE_ON = 0,
        INDICATOR_MODE_OFF_WHEN_ARMED = 1,
        INDICATOR_MODE_OFF = 2
    }
}

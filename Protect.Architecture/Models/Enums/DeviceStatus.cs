namespace Protect.Architecture.Models.Enums
{
    /// <summary>
    /// Values are consecutive from Unknown at 0, so BatteryLowNoFog is 8 and EOLTest is 12.
    /// Appending a member is fine, but inserting one shifts the later values.
    /// </summary>
    public enum DeviceStatus
    {
        Unknown = 0,
        Disabled,
        WarmingUp,
        ReadyToShoot,
        Fog,
        Fire,
        ServiceMode,
        Error,

        /// <summary>
        /// Is device out of fog/inactive and have a negative BatteryHealthcode
        /// </summary>
        BatteryLowNoFog,
        PoweringDown,
        EOLWait,
        EOLSelftest,
        EOLSelftest_OK,
        EOLTest,
    }
}

namespace Protect.DeviceCommunication.Architecture.Models.Enums
{
    /// <summary>
    /// Stored as a byte in DataConfig.HeatDisableLevel.
    /// </summary>
    public enum HeatDisableLevels : int
    {
        HEATDISABLE_NONE = 0,
        HEATDISABLE_LOW_STANDBY = 1,
        HEATDISABLE_LOWEST_STANDBY = 2,
        /// <summary>
        /// Count of levels, not a level itself. Valid levels are 0 to 2.
        /// </summary>
        HEATDISABLE_LEVEL_NUM = 3,
    }
}

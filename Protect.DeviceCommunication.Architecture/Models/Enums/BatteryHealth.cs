namespace Protect.DeviceCommunication.Architecture.Models.Enums
{
    /// <summary>
    /// Battery health byte of the StatusBattery reply.
    /// </summary>
    public enum BatteryHealth : byte
    {
        BATTERY_HEALTH_NA = 0,
        BATTERY_HEALTH_DEAD = 1,
        BATTERY_HEALTH_POOR = 2,
        BATTERY_HEALTH_OK = 3,
        BATTERY_HEALTH_EXCELLENT = 4
    }
}

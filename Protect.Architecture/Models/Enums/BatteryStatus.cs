/*
 * Battery condition grades: Unknown = 0, then rising from Dead to Excellent.
 */
namespace Protect.Architecture.Models.Enums
{
    public enum BatteryStatus
    {
        Unknown = 0,
        Dead,
        Poor,
        Ok,
        Excellent
    }
}

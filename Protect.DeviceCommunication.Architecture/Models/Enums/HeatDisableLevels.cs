/*
 * Levels 0 to 2, plus MAX, which is 3, their count.
 */
namespace Protect.DeviceCommunication.Architecture.Models.Enums
{
    public enum HeatDisableLevels : int
    {
        Disable = 0,
        AutodisableOffFrost = 1,
        AutodisableOffFrostWarm = 2,
        MAX = 3,
    }
}

namespace Protect.DeviceCommunication.Architecture.Models.Enums
{
    public enum ShotTypes : byte
    {
        SHOTTYPE_NOT_USED = 0,  // Special mode only used when defining that a certain input should not be used to trigger that function (but then that input can be used for other triggers)
        SHOTTYPE_STANDARD = 1,
        SHOTTYPE_TURBO = 2,
        SHOTTYPE_PANIC = 3,
        SHOTTYPE_WARNING = 4,
        /// <summary>
        /// Count of shot types, not a selectable type. Valid types are 0 to 4.
        /// </summary>
        SHOTTYPE_NUM = 5,
    }
}

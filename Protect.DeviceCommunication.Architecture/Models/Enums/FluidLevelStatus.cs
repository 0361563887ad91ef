namespace Protect.DeviceCommunication.Architecture.Models.Enums
{
    /// <summary>
    /// Fluid container status byte of the FCDataLogFluid reply; the numbers match FluidStatus.
    /// </summary>
    public enum FluidLevelStatus : byte
    {
        NEVER_SEEN = 0,
        SEEN_BUT_MISSING = 1,
        IS_OK = 2
    }
}

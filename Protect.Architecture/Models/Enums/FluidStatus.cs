/*
 * Fluid presence states with explicit values 0, 1 and 2.
 */
namespace Protect.Architecture.Models.Enums
{
    public enum FluidStatus
    {
        NeverSeen = 0,
        SeenButMissing = 1,
        Ok = 2
    }
}

/*
 * Shot types: Inactive = 0, then Standard, Turbo, Panic and Warning as 1 to 4.
 */
namespace Protect.Architecture.Models.Enums
{
    public enum ShotType
    {
        Inactive = 0,
        Standard,
        Turbo,
        Panic,
        Warning
    }
}

/*
 * Energy saving levels: None = 0, Low = 1 and Lowest = 2.
 */
namespace Protect.Architecture.Models.Enums
{
    public enum EnergySavingMode
    {
        None = 0,
        Low,
        Lowest
    }
}

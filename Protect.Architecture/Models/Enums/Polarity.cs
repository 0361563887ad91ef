/*
 * Input polarity with only two values: Low = 0 and High = 1.
 */
namespace Protect.Architecture.Models.Enums;

public enum Polarity
{
    Low = 0,
    High,
}

/*
 * Warning codes W1 to W12, twelve in all, each with a Description label; values start at zero, so
 * W1 = 0 and W12 = 11.
 */
using System.ComponentModel;

namespace Protect.Architecture.Models.Enums;

public enum WarningCode
{
    [Description("Mains")]
    W1 = 0,
    [Description("FluidLow")]
    W2,
    [Description("Tamper")]
    W3,
    [Description("BatteryLowVoltage")]
    W4,
    [Description("BatteryCharging")]
    W5,
    [Description("BatteryLowCapacity")]
    W6,
    [Description("BatteryLoadTestCircuit")]
    W7,
    [Description("FluidNoTag")]
    W8,
    [Description("FluidNegative")]
    W9,
    [Description("DIPPcJumperChanged")]
    W10,
    [Description("DIP9PanicActivated")]
    W11,
    [Description("DemoMode")]
    W12,
}

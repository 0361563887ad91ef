/*
 * Lists the device error codes, each tagged with a System.ComponentModel Description that gives
 * its text label.
 */
using System.ComponentModel;

namespace Protect.Architecture.Models.Enums;

public enum ErrorCode
{
    /// <summary>
    /// Numbering starts at zero, so each value is one less than the number in its name: E1 = 0, E11
    /// = 10 and E32 = 31.
    /// </summary>
    [Description("FluidEmpty")]
    E1 = 0,
    [Description("FluidWrongTag")]
    E2,
    [Description("FireInputActive")]
    E3,
    [Description("Pump")]
    E4,
    [Description("HeaterSensor")]
    E5,
    [Description("HeaterTemperature")]
    E6,
    [Description("BoardTemperatureSensor")]
    E7,
    [Description("BoardTemperature")]
    E8,
    [Description("ExternalPower")]
    E9,
    [Description("ConfigurationData")]
    E10,
    [Description("SystemError")]
    E11,
    /// <summary>
    /// From E12 on, each Description repeats the member name with a _Dummy suffix, unlike the named
    /// conditions of E1 to E11.
    /// </summary>
    [Description("E12_Dummy")]
    E12,
    [Description("E13_Dummy")]
    E13,
    [Description("E14_Dummy")]
    E14,
    [Description("E15_Dummy")]
    E15,
    [Description("E16_Dummy")]
    E16,
    [Description("E17_Dummy")]
    E17,
    [Description("E18_Dummy")]
    E18,
    [Description("E19_Dummy")]
    E19,
    [Description("E20_Dummy")]
    E20,
    [Description("E21_Dummy")]
    E21,
    [Description("E22_Dummy")]
    E22,
    [Description("E23_Dummy")]
    E23,
    [Description("E24_Dummy")]
    E24,
    [Description("E25_Dummy")]
    E25,
    [Description("E26_Dummy")]
    E26,
    [Description("E27_Dummy")]
    E27,
    [Description("E28_Dummy")]
    E28,
    [Description("E29_Dummy")]
    E29,
    [Description("E30_Dummy")]
    E30,
    [Description("E31_Dummy")]
    E31,
    [Description("E32_Dummy")]
    E32,
}

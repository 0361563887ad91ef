/*
 * Holds the fields of a PC mode installation report as preformatted strings, so no type checks
 * apply and an unset field stays null. It covers machine identity, fog settings, the mandatory
 * triggers and pulse time, and three optional shots that each have a type and a trigger. It also
 * holds per-input trigger levels and the service and sign-off details.
 */
namespace Protect.Architecture.Models.Reports;

public class PcModeInstallationReport
{
    public string MachineType { get; set; }
    public string PcbSn { get; set; }
    public string PcbVersion { get; set; }
    public string FirmwareVersion { get; set; }
    public string MachineId1 { get; set; }
    public string MachineId2 { get; set; }
    public string MachineId3 { get; set; }
    public string MachineId4 { get; set; }
    public string FogConfigAmount { get; set; }
    public string FogConfigVisibility { get; set; }
    public string MandatoryTriggers { get; set; }
    public string PulseTime { get; set; }
    public string OptionalShot1Type { get; set; }
    public string OptionalShot1Trigger { get; set; }
    public string OptionalShot2Type { get; set; }
    public string OptionalShot2Trigger { get; set; }
    public string OptionalShot3Type { get; set; }
    public string OptionalShot3Trigger { get; set; }
    public string PrimaryTriggerLevel { get; set; }
    public string SecondaryTriggerLevel { get; set; }
    public string AuxTriggerLevel { get; set; }
    public string FireTriggerLevel { get; set; }
    public string TamperTriggerLevel { get; set; }
    /// <summary>
    /// Fire delay appears twice, as FireDelay and FireDelaySeconds, and heat disable appears as
    /// HeatDisable and HeatDisableLevel; nothing here keeps the two fields of a pair consistent.
    /// </summary>
    public string FireDelay { get; set; }
    public string FireDelaySeconds { get; set; }
    public string HeatDisable { get; set; }
    public string HeatDisableLevel { get; set; }
    public string Buzzer { get; set; }
    public string ServiceDate { get; set; }
    public string ServiceTime { get; set; }
    public string InstallerCompany { get; set; }
    public string AlarmTechnician { get; set; }
    public string VisibilityTestPerformed { get; set; }
    public string VisibilityTestComments { get; set; }
}

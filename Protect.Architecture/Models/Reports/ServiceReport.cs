/*
 * Holds a service report as strings only, so counts such as shots left are stored already
 * formatted. Most checks come as a status field followed by a comments field, covering the nozzle,
 * wiring, connectors, dirt, fluid, battery, tamper, inputs, test shot and device errors. A few
 * fields have no comment partner, such as FluidShotsLeft and BatteryHealthStatus.
 */
namespace Protect.Architecture.Models.Reports;

public class ServiceReport
{
    public string MachineType { get; set; }
    public string PcbSn { get; set; }
    public string PcbVersion { get; set; }
    public string FirmwareVersion { get; set; }
    public string MachineId1 { get; set; }
    public string MachineId2 { get; set; }
    public string MachineId3 { get; set; }
    public string MachineId4 { get; set; }
    public string NozzleFreeStatus { get; set; }
    public string NozzleFreeComment { get; set; }
    /// <summary>
    /// OverallStatus is followed by OutsideFreeComments, the only status whose comment field uses a
    /// different stem.
    /// </summary>
    public string OverallStatus { get; set; }
    public string OutsideFreeComments { get; set; }
    public string WireConnStatus { get; set; }
    public string WireConnComments { get; set; }
    public string WireDamageStatus { get; set; }
    public string WireDamageComments { get; set; }
    public string ConnectorDamageStatus { get; set; }
    public string ConnectorDamageComments { get; set; }
    public string DirtStatus { get; set; }
    public string DirtComments { get; set; }
    public string FluidLeakStatus { get; set; }
    public string FluidLeakComments { get; set; }
    public string FluidLevelStatus { get; set; }
    public string FluidLevelComments { get; set; }
    public string FluidShotsLeft { get; set; }
    public string FluidChangedStatus { get; set; }
    public string FluidChangedComments { get; set; }
    public string BatteryHealthStatus { get; set; }
    public string BatteryChangedStatus { get; set; }
    public string BatteryChangedComments { get; set; }
    public string TamperTestStatus { get; set; }
    public string TamperTestComments { get; set; }
    public string InputTestStatus { get; set; }
    public string InputTestComments { get; set; }
    public string TestShotStatus { get; set; }
    public string TestShotComments { get; set; }
    public string DeviceErrors { get; set; }
    public string DeviceErrorsComments { get; set; }
    /// <summary>
    /// Service date and time are separate strings, so combining or parsing them is left to whoever
    /// fills in the report.
    /// </summary>
    public string ServiceDate { get; set; }
    public string ServiceTime { get; set; }
    public string InstallerCompany { get; set; }
    public string AlarmTechnician { get; set; }
}

/*
 * String constants for the DIP-mode installation report, each a '#'-prefixed uppercase token. The
 * opening block and the closing service block use the same strings as the PC-mode and service
 * report key classes.
 */
namespace Protect.Architecture.Models.Reports
{
    public static class DipModeInstallationReportStringKeys
    {
        public const string MachineType = "#MACHINE_TYPE";
        public const string PcbSn = "#PCB_SN";
        public const string PcbVersion = "#PCB_VERSION";
        public const string FirmwareVersion = "#FIRMWARE_VERSION";
        public const string MachineId1 = "#MACHINE_ID_1";
        public const string MachineId2 = "#MACHINE_ID_2";
        public const string MachineId3 = "#MACHINE_ID_3";
        public const string MachineId4 = "#MACHINE_ID_4";
        public const string FogConfigAmount = "#FOG_CONFIG_AMOUNT";
        public const string FogConfigVisibility = "#FOG_CONFIG_VISIBILITY";

        /// <summary>
        /// Trigger levels here cover only the primary, secondary and aux inputs; there are no fire
        /// or tamper level keys.
        /// </summary>
        public const string PrimaryTriggerLevel = "#PRIMARY_TRIGGER_LEVEL";
        public const string SecondaryTriggerLevel = "#SECONDARY_TRIGGER_LEVEL";
        public const string AuxTriggerLevel = "#AUX_TRIGGER_LEVEL";
        public const string HeatDisable = "#HEAT_DISABLE";
        public const string Buzzer = "#BUZZER";
        public const string FireDelay = "#FIRE_DELAY";

        /// <summary>
        /// The status and comments keys come as a pair under the VISIBILITYTEST prefix.
        /// </summary>
        public const string VisibilityStatus = "#VISIBILITYTEST_STATUS";
        public const string VisibilityComments = "#VISIBILITYTEST_COMMENTS";

        public const string ServiceDate = "#SERVICE_DATE";
        public const string ServiceTime = "#SERVICE_TIME";
        public const string InstallerCompany = "#INSTALLER_COMPANY";
        public const string AlarmTechnician = "#ALARM_TECHNICIAN";
    }
}

/*
 * String constants for the PC-mode installation report, each a '#'-prefixed token. It repeats
 * every key of the DIP-mode class with identical strings. It adds keys for mandatory and optional
 * shots, fire and tamper trigger levels, the fire delay in seconds and a heat-disable level.
 */
namespace Protect.Architecture.Models.Reports
{
    public static class PcModeInstallationReportStringKeys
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
        /// Keys for the mandatory shot: its trigger list and its pulse time.
        /// </summary>
        public const string MandatoryTriggers = "#MANDATORY_TRIGGERS";
        public const string PulseTime = "#PULSE_TIME";

        /// <summary>
        /// Type and trigger keys repeat for optional shots 1 to 3, with the shot number inside the
        /// token, for example #OPTIONAL_SHOT_2_TRIGGER.
        /// </summary>
        public const string OptionalShot1Type = "#OPTIONAL_SHOT_1_TYPE";
        public const string OptionalShot1Trigger = "#OPTIONAL_SHOT_1_TRIGGER";
        public const string OptionalShot2Type = "#OPTIONAL_SHOT_2_TYPE";
        public const string OptionalShot2Trigger = "#OPTIONAL_SHOT_2_TRIGGER";
        public const string OptionalShot3Type = "#OPTIONAL_SHOT_3_TYPE";
        public const string OptionalShot3Trigger = "#OPTIONAL_SHOT_3_TRIGGER";

        public const string PrimaryTriggerLevel = "#PRIMARY_TRIGGER_LEVEL";
        public const string SecondaryTriggerLevel = "#SECONDARY_TRIGGER_LEVEL";
        public const string AuxTriggerLevel = "#AUX_TRIGGER_LEVEL";
        public const string FireTriggerLevel = "#FIRE_TRIGGER_LEVEL";
        public const string TamperTriggerLevel = "#TAMPER_TRIGGER_LEVEL";
        /// <summary>
        /// FireDelay and FireDelaySeconds are distinct tokens: #FIRE_DELAY and #FIRE_DELAY_SECONDS.
        /// </summary>
        public const string FireDelay = "#FIRE_DELAY";
        public const string FireDelaySeconds = "#FIRE_DELAY_SECONDS";

        /// <summary>
        /// HeatDisable and HeatDisableLevel likewise have separate tokens.
        /// </summary>
        public const string HeatDisable = "#HEAT_DISABLE";
        public const string HeatDisableLevel = "#HEAT_DISABLE_LEVEL";

        public const string Buzzer = "#BUZZER";

        public const string VisibilityStatus = "#VISIBILITYTEST_STATUS";
        public const string VisibilityComments = "#VISIBILITYTEST_COMMENTS";

        /// <summary>
        /// These closing keys share their strings with the other two report key classes.
        /// </summary>
        public const string ServiceDate = "#SERVICE_DATE";
        public const string ServiceTime = "#SERVICE_TIME";
        public const string InstallerCompany = "#INSTALLER_COMPANY";
        public const string AlarmTechnician = "#ALARM_TECHNICIAN";
    }
}

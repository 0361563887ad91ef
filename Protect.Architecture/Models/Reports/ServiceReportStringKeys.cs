/*
 * String constants for the service report, '#'-prefixed uppercase tokens grouped by inspection
 * item. The first eight keys and the last four match the installation key classes exactly; the
 * rest appear only here.
 */
namespace Protect.Architecture.Models.Reports
{
    public static class ServiceReportStringKeys
    {
        public const string MachineType = "#MACHINE_TYPE";
        public const string PcbSn = "#PCB_SN";
        public const string PcbVersion = "#PCB_VERSION";
        public const string FirmwareVersion = "#FIRMWARE_VERSION";
        public const string MachineId1 = "#MACHINE_ID_1";
        public const string MachineId2 = "#MACHINE_ID_2";
        public const string MachineId3 = "#MACHINE_ID_3";
        public const string MachineId4 = "#MACHINE_ID_4";
        /// <summary>
        /// Most inspection items pair a _STATUS key with a _COMMENTS key under one prefix, as
        /// NOZZLE_FREE does here.
        /// </summary>
        public const string NozzleFreeStatus = "#NOZZLE_FREE_STATUS";
        /// <summary>
        /// The constant name is singular, but its string ends in _COMMENTS like the other comment
        /// keys.
        /// </summary>
        public const string NozzleFreeComment = "#NOZZLE_FREE_COMMENTS";

        /// <summary>
        /// OverallStatus has no matching comments key.
        /// </summary>
        public const string OverallStatus = "#OVERALL_STATUS";

        /// <summary>
        /// OutsideFreeComments stands alone: this class has no #OUTSIDE_FREE_STATUS key.
        /// </summary>
        public const string OutsideFreeComments = "#OUTSIDE_FREE_COMMENTS";

        public const string WireConnStatus = "#WIRECONN_STATUS";
        public const string WireConnComments = "#WIRECONN_COMMENTS";
        public const string WireDamageStatus = "#WIREDAMAGE_STATUS";
        public const string WireDamageComments = "#WIREDAMAGE_COMMENTS";
        public const string ConnectorDamageStatus = "#CONNECTORDAMAGE_STATUS";
        public const string ConnectorDamageComments = "#CONNECTORDAMAGE_COMMENTS";
        public const string DirtStatus = "#DIRT_STATUS";
        public const string DirtComments = "#DIRT_COMMENTS";

        public const string FluidLeakStatus = "#FLUIDLEAK_STATUS";
        public const string FluidLeakComments = "#FLUIDLEAK_COMMENTS";

        public const string FluidLevelStatus = "#FLUIDLEVEL_STATUS";
        public const string FluidLevelComments = "#FLUIDLEVEL_COMMENTS";
        /// <summary>
        /// This is a third key under the FLUIDLEVEL prefix, for shots left, beside the status and
        /// comments pair.
        /// </summary>
        public const string FluidShotsLeft = "#FLUIDLEVEL_SHOTS_LEFT";

        public const string FluidChangedStatus = "#FLUIDCHANGED_STATUS";
        public const string FluidChangedComments = "#FLUIDCHANGED_COMMENTS";

        public const string BatteryHealthStatus = "#BATTERYHEALTH_STATUS";
        public const string BatteryHealthComments = "#BATTERYHEALTH_COMMENTS";

        public const string BatteryChangedStatus = "#BATTERYCHANGED_STATUS";
        public const string BatteryChangedComments = "#BATTERYCHANGED_COMMENTS";

        public const string TamperTestStatus = "#TAMPERTEST_STATUS";
        public const string TamperTestComments = "#TAMPERTEST_COMMENTS";

        public const string InputTestStatus = "#INPUTTEST_STATUS";
        public const string InputTestComments = "#INPUTTEST_COMMENTS";

        public const string TestShotStatus = "#TESTSHOT_STATUS";
        public const string TestShotComments = "#TESTSHOT_COMMENTS";

        /// <summary>
        /// The error keys break the _STATUS pattern: #DEVICE_ERRORS has no suffix, while its
        /// comments key does.
        /// </summary>
        public const string DeviceErrors = "#DEVICE_ERRORS";
        public const string DeviceErrorsComments = "#DEVICE_ERRORS_COMMENTS";

        /// <summary>
        /// These closing keys are the same strings as in both installation key classes.
        /// </summary>
        public const string ServiceDate = "#SERVICE_DATE";
        public const string ServiceTime = "#SERVICE_TIME";
        public const string InstallerCompany = "#INSTALLER_COMPANY";
        public const string AlarmTechnician = "#ALARM_TECHNICIAN";
    }
}

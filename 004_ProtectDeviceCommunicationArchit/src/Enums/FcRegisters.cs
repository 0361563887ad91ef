namespace Protect.DeviceCommunication.Architecture.Models.Enums
{
    /// <summary>
    /// Register codes sent to the device. Numbers are fixed by the device side and must not be
    /// renumbered.
    /// </summary>
    public enum FcRegisters : int
    {
        REG_READ_TEMPERATURES = 1,
        REG_READ_BATTERY_STATUS = 2,
        REG_READ_DIGIN_ALL = 3,
        REG_READ_DIGOUT_ALL = 4,
        REG_READ_STATUS = 5,
        REG_READ_LOG_LATEST_INDEX = 6,
        REG_RW_LOG = 7,
        REG_LOG_CLEAR = 8,
        REG_RW_RTC = 9,
        REG_READ_ERRORS = 10,
        REG_READ_FLUID_STATUS = 11,
        REG_READ_DIP = 12,
        REG_READ_8_LOG = 13,
        REG_RW_SERVICE_MODE = 14,
        REG_READ_SHOT_DETAILS = 15,
        REG_RW_TEMPERATURE_CALIBRATION = 16,
        REG_RW_SERVICE_DATES = 17,
        REG_RW_MACHINE_SURVEILLANCE = 18,
        REG_READ_FLUIDTAG_UID = 19,
        REG_RW_REC_NEW_FW = 20,
        REG_RW_HEATLIMIT = 21,
        REG_READ_BATTERYLOG = 22,
        REG_READ_MACHINE_LIFETIME = 23,
        REG_READ_IP_STATUS = 24,
        REG_READ_ZEROCROSS_STATUS = 25,
        REG_READ_HEATROD_DIAGNOSTICS = 26,

        /// <summary>
        /// Write commands start at 50, which leaves room after the read registers.
        /// </summary>
        REG_WRITE_LOG = 50,
        REG_WRITE_LOG_READ_INDEX = 51,
        REG_WRITE_CLEAR_LOG = 52,
        REG_WRITE_TEST_SHOT = 53,
        REG_WRITE_TEST_RELAY = 54,
        REG_WRITE_ZEROCROSS_SIMULATION = 55,
        /// <summary>
        /// Configuration registers occupy the 100 range.
        /// </summary>
        REG_CONFIG_MACHINE_ID = 100,
        REG_CONFIG_INPUT = 101,
        REG_CONFIG_SHOT = 102,
        REG_CONFIG_LED = 103,
        REG_CONFIG_BUZZER = 104,
        REG_CONFIG_HEATDISABLE = 105,
        REG_CONFIG_FIREBLOCK = 106,
        REG_CONFIG_TAMPERINPUT = 107,
        REG_CONFIG_IRTAMPER = 108,
        REG_CONFIG_IP = 109,
        REG_CONFIG_IP_ALL = 110,
        REG_PING = 120,
        REG_WRITE_FILETRANSFER_START = 150,
        REG_WRITE_FILETRANSFER_STOP = 151,
        REG_WRITE_FILETRANSFER_BLOCK = 152,
        REG_MACHINE_DATA = 200,
        REG_MACHINE_DATA_FROM_EEPROM = 201,
        REG_WRITE_RESET = 241,
        REG_RW_MACHINE_SN = 245,
        REG_SIMULATE_INPUTS = 250,
        REG_WRITE_DEFAULT = 251,
        /// <summary>
        /// Shares value 253 with REG_SYSTEM_PCB_SN, so converting 253 back to a name may give
        /// either member.
        /// </summary>
        REG_WRITE_PCB_SN = 253,
        REG_SYSTEM_PCB_SN = 253,
        REG_SYSTEM_READ_MACHINE_VERSION = 254,
        REG_INJECT_ERROR = 255,
    }
}

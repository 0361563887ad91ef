/*
 * Names numeric register codes as int values, though every value fits in a byte because the
 * largest is 255. The numbers are sparse: 1 to 26, 50 to 55, 100 to 110, then scattered values
 * such as 120, 150 to 152, 200, 201 and 241 up to 255. A cast from an int in a gap, such as 30,
 * gives a value that has no member name.
 */
namespace Protect.DeviceCommunication.Architecture.Models.Enums
{
    public enum FcRegisters : int
    {
        FCDataLogTemp = 1,
        StatusBattery = 2,
        StatusInput = 3,
        StatusOutput = 4,
        StatusMisc = 5,
        FCDataLogPointer = 6,
        FCDataLog = 7,
        REG_LOG_CLEAR = 8,
        FCDataRTC = 9,
        FCDataErrorWarning = 10,
        FCDataLogFluid = 11,
        FCConfigDIP = 12,
        FCDataLogWhole = 13,
        FCServicemode = 14,
        REG_READ_SHOT_DETAILS = 15,
        REG_RW_TEMPERATURE_CALIBRATION = 16,
        FCConfigService = 17,
        REG_RW_MACHINE_SURVEILLANCE = 18,
        REG_READ_FLUIDTAG_UID = 19,
        FCBootLoader = 20,
        REG_RW_HEATLIMIT = 21,
        REG_READ_BATTERYLOG = 22,
        FCLifetimeStats = 23,
        FCStatusIP = 24,
        ZERO_CROSS_STATS = 25,
        HeaterThermalDiagnostics = 26,

        REG_WRITE_LOG = 50,
        REG_WRITE_LOG_READ_INDEX = 51,
        REG_WRITE_CLEAR_LOG = 52,
        FCTestFogg = 53,
        FCRelayTest = 54,
        ZERO_CROSS_SIMULATION = 55,
        FcConfigIDLabel = 100,
        ConfigInputPol = 101,
        FCConfigShots = 102,
        ConfigLED = 103,
        ConfigBuzzer = 104,
        ConfigPowerSave = 105,
        ConfigFireblock = 106,
        FCConfigTamper = 107,
        FCConfigHardware2 = 108,
        FCConfigIP = 109,
        FCConfigIPRead = 110,
        FCPing = 120,
        FWdescr = 150,
        REG_WRITE_FILETRANSFER_STOP = 151,
        FWpackage = 152,
        FCConfigHardware = 200,
        REG_MACHINE_DATA_FROM_EEPROM = 201,
        RESTART = 241,
        FC_MACHINE_SERIAL_NUMBER_ADRESS = 245,
        REG_SIMULATE_INPUTS = 250,
        REG_WRITE_DEFAULT = 251,
        /// <summary>
        /// Shares value 253 with MachineSerialNumber, so converting 253 back to a name may give
        /// either member.
        /// </summary>
        REG_WRITE_PCB_SN = 253,
        /// <summary>
        /// A switch over this enum cannot have separate case labels for this member and
        /// REG_WRITE_PCB_SN, because C# rejects duplicate case values.
        /// </summary>
        MachineSerialNumber = 253,
        FCDataVersion = 254,
        REG_INJECT_ERROR = 255,
    }
}

namespace Protect.DeviceCommunication.Architecture.Models.Enums
{
    /// <summary>
    /// Main state of the device's state machine, as reported in its status and event log.
    /// </summary>
    public enum MainStates : byte
    {
        Main_Setup = 0,
        Main_Disabled = 1,
        Main_Enabled_WarmUp = 2,
        Main_Enabled_Heated = 3,
        Main_FogActive = 4,
        Main_FireActive = 5,
        Main_ServiceMode = 6,
        Main_Error_Blocking = 7,
        Main_Error_BatteryStop = 8,
        Sys_Reset = 9,
        Main_PowerDown = 10,
        Main_EOLWait = 11,
        Main_EOLSelftest = 12,
        Main_EOLSelftestOK = 13,
        Main_EOLTest = 14,
    }
}

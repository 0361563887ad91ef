namespace Protect.DeviceCommunication.Architecture.Models.Enums
{
    /// <summary>
    /// Values start at 1, so default(FcCommRetVal) matches no member.
    /// </summary>
    public enum FcCommRetVal : byte
    {
        FCCOMM_OK = 1,
        FCCOMM_INVALID_DATA = 2,
        FCCOMM_NOT_CONNECTED = 3,
        FCCOMM_NETWORK_ID_UNKNOWN = 4,
    }
}

/*
 * Byte result codes; OK and RESULT_OK are both 1, and the default value 0 has no name.
 */
namespace Protect.DeviceCommunication.Architecture.Models.Enums
{
    public enum FcCommRetVal : byte
    {
        OK = 1,
        RESULT_OK = OK,
        VALIDATE_ERROR = 2,
        DISCONNECTED = 3,
        WRONG_ID = 4,
    }
}

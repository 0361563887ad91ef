namespace Protect.DeviceCommunication.Architecture.Models.Enums
{
    /// <summary>
    /// Steps of the USB connect sequence. Only CONNECTED means the device is usable.
    /// </summary>
    public enum UsbConnectionState : byte
    {
        RESTART = 0,
        NO_CONNECTION = 1,
        OPENING_COMPORT = 2,
        OPENING_CONNECTION = 3,
        CONNECTED = 4,
        /// <summary>
        /// The bootloader states follow the connected state.
        /// </summary>
        UPDATE_FIRMWARE = 5,
        UPDATE_APPLICATION = 6
    }
}

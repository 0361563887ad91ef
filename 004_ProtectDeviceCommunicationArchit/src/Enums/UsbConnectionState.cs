namespace Protect.DeviceCommunication.Architecture.Models.Enums
{
    /// <summary>
    /// Steps of the USB connect sequence. Only USBCONN_CONNECTED means the device is usable.
    /// </summary>
    public enum UsbConnectionState : byte
    {
        USBCONN_INIT = 0,
        USBCONN_SEARCH_COM = 1,
        USBCONN_OPEN_COM = 2,
        USBCONN_SEARCH_FC = 3,
        USBCONN_CONNECTED = 4,
        /// <summary>
        /// The bootloader states follow the connected state.
        /// </summary>
        USBCONN_BOOTLOADER_INIT = 5,
        USBCONN_BOOTLOADER = 6
    }
}

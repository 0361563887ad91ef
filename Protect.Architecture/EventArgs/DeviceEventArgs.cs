/*
 * Event data that carries only the serial number of the affected device, fixed at construction.
 */
using System;

namespace Protect.Architecture.EventArgs;

public class DeviceEventArgs(string serialNumber) : System.EventArgs
{
    public string SerialNumber { get; } = serialNumber;
}

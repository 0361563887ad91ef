namespace Protect.Architecture.Models.Enums;

/// <summary>
/// The byte the device reports in DeviceIP.IP_ConnectionStatus: 0 while it has no connection,
/// 1 once it is connected.
/// </summary>
public enum DeviceIP_ConnectionStatus : byte
{
    No = 0,
    Yes = 1
}

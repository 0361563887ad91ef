namespace Protect.Architecture.Models;

/// <summary>
/// The <c>DeviceIP</c> class encapsulates the IP settings of the machine.
/// </summary>
public class DeviceIP
{
    /// <summary>
    /// Gets the IP connection status.
    /// </summary>
    public byte? IP_ConnectionStatus { get; set; }

    /// <summary>
    /// Gets the IP network mode.
    /// </summary>
    public byte? IP_NetworkMode { get; set; }

    /// <summary>
    /// Gets the IP address.
    /// </summary>
    public string IP_Address { get; set; }

    /// <summary>
    /// Gets the IP address of the gateway.
    /// </summary>
    public string IP_Gateway { get; set; }

    /// <summary>
    /// Gets the IP subnet mask.
    /// </summary>
    public string IP_Netmask { get; set; }

    /// <summary>
    /// Gets the IP address of the primary domain name server.
    /// </summary>
    public string IP_DNS_1 { get; set; }

    /// <summary>
    /// Gets the IP address of the secondary domain name server.
    /// </summary>
    public string IP_DNS_2 { get; set; }

    /// <summary>
    /// Gets the media access control address.
    /// </summary>
    public string IP_MAC { get; set; }

    /// <summary>
    /// Gets the remote access password.
    /// </summary>
    public string IP_RemotePassword { get; set; }

    /// <summary>
    /// Gets the remote access permissions.
    /// </summary>
    public ushort? IP_RemotePermissions { get; set; }
}

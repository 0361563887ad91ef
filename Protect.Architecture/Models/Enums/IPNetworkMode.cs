/*
 * Network addressing choice, with DHCP = 0 and Static_IP = 1.
 */
namespace Protect.Architecture.Models.Enums;

public enum IPNetworkMode
{
    DHCP = 0,
    Static_IP = 1
}

using Protect.Architecture.Models.Enums;

namespace Protect.Infrastructure.Commands
{
    /// <summary>
    /// Command that sets the device network mode together with its address settings.
    /// </summary>
    public class IPNetworkModeCommand : BaseCommand
    {
        /// <summary>
        /// Address values are kept as dotted strings with no format check; settings unused by the
        /// chosen mode may still be passed.
        /// </summary>
        public IPNetworkModeCommand(string serialNumber, IPNetworkMode ipNetworkMode, string ipAddress, string subnetMask, string gateway, string dns1, string dns2) : base(serialNumber)
        {
            IPNetworkMode = ipNetworkMode;
            strIP_address = ipAddress;
            strIP_SubnetMask = subnetMask;
            strIP_Gateway = gateway;
            strIP_DNS1 = dns1;
            strIP_DNS2 = dns2;
        }

        public IPNetworkMode IPNetworkMode { get; set; }

        //Eth IP address
        public string strIP_address { get; set; }

        // Format = <subnet mask 1 byte>.<subnet mask 1 byte>.<subnet mask 1 byte>.<subnet mask 1 byte> Example: 255.255.0.0
        public string strIP_SubnetMask { get; set; }

        //Eth gateway - Format = <Gatway 1 byte>.<Gatway 1 byte>.<Gatway 1 byte>.<Gatway 1 byte>
        public string strIP_Gateway { get; set; }

        //DNS1
        public string strIP_DNS1 { get; set; }

        //DNS2    
        public string strIP_DNS2 { get; set; }
    }
}

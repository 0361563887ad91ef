using Protect.DeviceCommunication.Architecture.Models.Enums;

namespace Protect.DeviceCommunication.Architecture.Models
{
    /// <summary>
    /// Represents the configuration data of the machine, such as machine ID, input functionalities,
    /// shot settings, IP settings, etc.
    /// </summary>
    public class DataConfig
    {               
        /// <summary>
        /// Indicates whether to use the machine data from EEPROM.
        /// </summary>
        public byte UseEepromMachineData { get; set; }

        /// <summary>
        /// The first machine ID.
        /// </summary>
        public string MachineId1 { get; set; }

        /// <summary>
        /// The second machine ID.
        /// </summary>
        public string MachineId2 { get; set; }

        /// <summary>
        /// The third machine ID.
        /// </summary>
        public string MachineId3 { get; set; }

        /// <summary>
        /// The fourth machine ID.
        /// </summary>
        public string MachineId4 { get; set; }

        /// <summary>
        /// Indicates whether the LED is off.
        /// </summary>
        public bool LedOff { get; set; }

        /// <summary>
        /// Indicates whether the buzzer is off.
        /// </summary>
        public bool BuzzerOff { get; set; }

        /// <summary>
        /// Indicates whether the fire block is enabled.
        /// </summary>
        public bool FireBlockEnabled { get; set; }

        /// <summary>
        /// The tamper input configuration.
        /// </summary>
        public byte TamperInput { get; set; }

        /// <summary>
        /// The IR tamper input configuration.
        /// </summary>
        public byte IRTamperInput { get; set; }

        /// <summary>
        /// The heat disable level.
        /// </summary>
        public byte HeatDisableLevel { get; set; }

        /// <summary>
        /// The DIP switch configuration.
        /// </summary>
        public ushort Dip { get; set; }

        /// <summary>
        /// Indicates whether controlled by DIP switches.
        /// </summary>
        public bool ControlledByDip { get; set; }

        /// <summary>
        /// The array of shot configurations.
        /// </summary>
        public ShotConfig[] ShotConfig { get; set; } = System.Array.Empty<ShotConfig>();

        /// <summary>
        /// The array indicating availability of triggers.
        /// </summary>
        public byte[] AvailableTriggers { get; set; } = new byte[4];

        /// <summary>
        /// The input trigger polarity configuration.
        /// </summary>
        public byte InputTriggerPol { get; set; }

        /// <summary>
        /// The IP network mode.
        /// </summary>
        public byte u8IP_NetworkMode { get; set; }

        /// <summary>
        /// The IP address.
        /// </summary>
        public string strIP_IP { get; set; }

        /// <summary>
        /// The gateway IP address.
        /// </summary>
        public string strIP_Gateway { get; set; }

        /// <summary>
        /// The subnet mask.
        /// </summary>
        public string strIP_Netmask { get; set; }

        /// <summary>
        /// The DNS server 1 IP address.
        /// </summary>
        public string strIP_DNS_1 { get; set; }

        /// <summary>
        /// The DNS server 2 IP address.
        /// </summary>
        public string strIP_DNS_2 { get; set; }

        /// <summary>
        /// The MAC address.
        /// </summary>
        public string strIP_MAC { get; set; }

        /// <summary>
        /// The IP password.
        /// </summary>
        public string strIP_Password { get; set; }

        /// <summary>
        /// The IP permissions.
        /// </summary>
        public ushort u16IP_Permissions { get; set; }  
    }
}

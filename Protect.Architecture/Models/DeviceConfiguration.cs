/*
 * Holds one device's settings as nullable values, so an unset setting can be told apart from false
 * or zero. Shot settings are split into one mandatory configuration reference, which stays null
 * until assigned, and a list of optional configurations that starts empty. The ten dip switches
 * are separate properties numbered 1 to 10.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Protect.Architecture.Models.Enums;

namespace Protect.Architecture.Models;

/// <summary>
/// A configuration for a device.
/// </summary>
public class DeviceConfiguration
{
    public bool? PcMode { get; set; }

    public bool? Buzzer { get; set; }

    public bool? ExternalTamper { get; set; }

    public bool? InternalTamperConfig { get; set; }

    public bool? InternalTamper { get; set; }

    public int? ShotDelay { get; set; }

    public bool? BlockShotOnFireAlarm { get; set; }

    public EnergySavingMode? EnergySavingMode { get; set; }

    /// <summary>
    /// With StringEnumConverter, Newtonsoft.Json writes and reads an IPNetworkMode value as its
    /// member name rather than its number, so renaming a member changes the JSON.
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public IPNetworkMode? IPNetworkMode { get; set; }

    public string IP_Address { get; set; }

    public string IP_SubnetMask { get; set; }

    public string IP_Gateway { get; set; }

    public string IP_DNS1 { get; set; }

    public string IP_DNS2 { get; set; }

    public MandatoryShotConfiguration MandatoryShotConfiguration { get; set; }

    public bool? DipSwitch1 { get; set; }

    public bool? DipSwitch2 { get; set; }

    public bool? DipSwitch3 { get; set; }

    public bool? DipSwitch4 { get; set; }

    public bool? DipSwitch5 { get; set; }

    public bool? DipSwitch6 { get; set; }

    public bool? DipSwitch7 { get; set; }

    public bool? DipSwitch8 { get; set; }

    public bool? DipSwitch9 { get; set; }

    public bool? DipSwitch10 { get; set; }

    public Polarity? TriggerInputPolarityPrimary { get; set; }

    public Polarity? TriggerInputPolaritySecondary { get; set; }

    public Polarity? TriggerInputPolarityFire { get; set; }

    public Polarity? TriggerInputPolarityTamper { get; set; }

    public Polarity? TriggerInputPolarityAux { get; set; }

    public List<OptionalShotConfiguration> OptionalShotConfigurations { get; set; } = [];
}

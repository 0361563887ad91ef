/*
 * Unpacks the device's DIP switch word into the ten DipSwitch flags of a configuration, with
 * switch 1 taken from the least significant bit.
 */
using System.Collections;
using Protect.Architecture.Models;

namespace Protect.Infrastructure.Mappers;

public static class DipSwitchMapper
{
    public static void Map(ushort dipBits, DeviceConfiguration deviceConfiguration)
    {
        // BitArray index 0 is the least significant bit, and bits 10 to 15 are never read.
        // Example: 5 sets only DipSwitch1 and DipSwitch3.
        var bitArray = new BitArray(new[] { (int)dipBits });

        var index = 0;
        deviceConfiguration.DipSwitch1 = bitArray[index++];
        deviceConfiguration.DipSwitch2 = bitArray[index++];
        deviceConfiguration.DipSwitch3 = bitArray[index++];
        deviceConfiguration.DipSwitch4 = bitArray[index++];
        deviceConfiguration.DipSwitch5 = bitArray[index++];
        deviceConfiguration.DipSwitch6 = bitArray[index++];
        deviceConfiguration.DipSwitch7 = bitArray[index++];
        deviceConfiguration.DipSwitch8 = bitArray[index++];
        deviceConfiguration.DipSwitch9 = bitArray[index++];
        deviceConfiguration.DipSwitch10 = bitArray[index];
    }
}

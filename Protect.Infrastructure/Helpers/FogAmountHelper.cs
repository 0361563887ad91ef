/*
 * Picks a device's fog amount from three DIP switch flags, treating them as a 3-bit number that
 * selects one of seven per-device amounts.
 */
using Protect.Architecture.Models;

namespace Protect.Infrastructure.Helpers
{
    public static class FogAmountHelper
    {
        /// <summary>
        /// Read dip2 as 1, dip3 as 2 and dip4 as 4; their sum N selects DipNFogAmount. For example,
        /// dip3 and dip4 set gives 6 and returns Dip6FogAmount. A null device, or all three flags
        /// off, returns null.
        /// </summary>
        public static int? ResolveShotVolume(bool dip2, bool dip3, bool dip4, Device device)
        {
            if (device == null)
            {
                return null;
            }

            if ((dip2) && !(dip3) && !(dip4))
            {
                return device.Dip1FogAmount;
            }
            if (!(dip2) && (dip3) && !(dip4))
            {
                return device.Dip2FogAmount;
            }
            if ((dip2) && (dip3) && !(dip4))
            {
                return device.Dip3FogAmount;
            }
            if (!(dip2) && !(dip3) && (dip4))
            {
                return device.Dip4FogAmount;
            }
            if ((dip2) && !(dip3) && (dip4))
            {
                return device.Dip5FogAmount;
            }
            if (!(dip2) && (dip3) && (dip4))
            {
                return device.Dip6FogAmount;
            }
            if ((dip2) && (dip3) && (dip4))
            {
                return device.Dip7FogAmount;
            }
            return null;
        }
    }
}

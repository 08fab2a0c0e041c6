/*
 * Converts IPv4 text to a 32-bit value with the first octet in the high byte on a little-endian
 * host, converts it back, and gives a subnet's first and last address.
 */
using System;
using System.Net;

namespace ElvoTor.Utils.Remote
{
    public class NetworkUtils
    {
        public NetworkUtils()
        {

        }

        public uint[] GetIpUintRange(string ipv4, string mask, bool filterUsable)
        {
            uint uIntMask;

            if (mask.Contains("."))
            {
                uIntMask = IPToUInt(mask);
            }
            else
            {
                // A prefix length becomes a mask by way of ulong so that 32 works: "24" gives
                // 0xFFFFFF00, "0" gives 0 and "32" gives 0xFFFFFFFF.
                uIntMask = (uint)~((ulong)UInt32.MaxValue >> Convert.ToInt32(mask));
            }

            var first = IPToUInt(ipv4) & uIntMask;
            var last = first | (UInt32.MaxValue & ~(uIntMask));

            if (filterUsable) { first++; last--; }

            return new uint[] { first, last };
        }

        public uint IPToUInt(string ipAddress)
        {
            if (string.IsNullOrEmpty(ipAddress))
            {
                // Empty and unparsable input both return 0, the same value as 0.0.0.0.
                return 0;
            }

            IPAddress ip;

            if (IPAddress.TryParse(ipAddress, out ip))
            {
                byte[] bytes = ip.GetAddressBytes();
                Array.Reverse(bytes); // flip big-endian(network order) to little-endian
                return BitConverter.ToUInt32(bytes, 0);
            }

            return 0;
        }

        public IPAddress ToIPAddress(uint ipUInt)
        {
            byte[] bytes = BitConverter.GetBytes(ipUInt);
            Array.Reverse(bytes);
            return new IPAddress(bytes);
        }
    }
}

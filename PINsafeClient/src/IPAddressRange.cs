using System;
using System.Net;

namespace com.cydalix.pinsafe
{
    /// <summary>
    /// A range of IP addresses made from one line of text: a single address ("10.0.0.1"), an
    /// address with a prefix length ("10.0.0.0/24") or a first and last address
    /// ("10.0.0.1-10.0.0.9"). Text that is none of these gives a range that is not valid.
    /// </summary>
    public class IPAddressRange : IComparable<IPAddressRange>
    {
        private readonly string text;
        private readonly byte[] first;
        private readonly byte[] last;

        public IPAddressRange(string range)
        {
            text = (range ?? "").Trim();
            IPAddress address;
            IPAddress lastAddress;

            int slash = text.IndexOf('/');
            int dash = text.IndexOf('-');
            if (slash > 0)
            {
                int prefix;
                if (IPAddress.TryParse(text.Substring(0, slash), out address)
                    && int.TryParse(text.Substring(slash + 1), out prefix))
                {
                    byte[] bytes = address.GetAddressBytes();
                    if (prefix >= 0 && prefix <= bytes.Length * 8)
                    {
                        first = (byte[])bytes.Clone();
                        last = (byte[])bytes.Clone();
                        // Bits after the prefix are cleared in the first address and set in the last.
                        for (int bit = prefix; bit < bytes.Length * 8; bit++)
                        {
                            byte mask = (byte)(0x80 >> (bit % 8));
                            first[bit / 8] &= (byte)~mask;
                            last[bit / 8] |= mask;
                        }
                    }
                }
            }
            else if (dash > 0)
            {
                if (IPAddress.TryParse(text.Substring(0, dash), out address)
                    && IPAddress.TryParse(text.Substring(dash + 1), out lastAddress)
                    && address.AddressFamily == lastAddress.AddressFamily)
                {
                    byte[] from = address.GetAddressBytes();
                    byte[] to = lastAddress.GetAddressBytes();
                    if (Compare(from, to) <= 0)
                    {
                        first = from;
                        last = to;
                    }
                }
            }
            else if (IPAddress.TryParse(text, out address))
            {
                first = address.GetAddressBytes();
                last = first;
            }
        }

        public bool IsValid
        {
            get { return first != null; }
        }

        public override string ToString()
        {
            return text;
        }

        /// <summary>
        /// Orders by first address, then by last address. IPv4 ranges come before IPv6 ones, and
        /// invalid ranges before both.
        /// </summary>
        public int CompareTo(IPAddressRange other)
        {
            if (other == null)
            {
                return 1;
            }
            int result = Compare(first, other.first);
            return result != 0 ? result : Compare(last, other.last);
        }

        private static int Compare(byte[] a, byte[] b)
        {
            int lengthA = a == null ? 0 : a.Length;
            int lengthB = b == null ? 0 : b.Length;
            if (lengthA != lengthB)
            {
                return lengthA.CompareTo(lengthB);
            }
            for (int i = 0; i < lengthA; i++)
            {
                if (a[i] != b[i])
                {
                    return a[i].CompareTo(b[i]);
                }
            }
            return 0;
        }
    }
}

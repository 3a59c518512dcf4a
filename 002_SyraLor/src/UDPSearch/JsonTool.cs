using System.Net;

namespace UDPSearch
{
    /// <summary>
    /// Checks of the addresses typed into SearchDeviceWindow's table.
    /// </summary>
    public static class JsonTool
    {
        /// <summary>
        /// The address in its plain dotted form ("192.168.001.010 " gives "192.168.1.10"); text
        /// that is not four numbers comes back trimmed and otherwise unchanged.
        /// </summary>
        public static string PostalAddressCheck(string address)
        {
            string text = (address ?? "").Trim();
            string[] parts = text.Split('.');
            if (parts.Length != 4)
                return text;
            for (int i = 0; i < 4; i++)
            {
                if (!int.TryParse(parts[i], out int value) || value < 0)
                    return text;
                parts[i] = value.ToString();
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// The IPv4 address written as four dotted numbers of 0 to 255, or null.
        /// </summary>
        public static IPAddress Ipv4Ok(string address)
        {
            string[] parts = (address ?? "").Trim().Split('.');
            if (parts.Length != 4)
                return null;
            foreach (string part in parts)
            {
                if (part.Length == 0 || part.Length > 3 || part.Trim('0', '1', '2', '3', '4', '5', '6', '7', '8', '9').Length > 0
                    || int.Parse(part) > 255)
                    return null;
            }
            return IPAddress.Parse(PostalAddressCheck(address));
        }
    }
}

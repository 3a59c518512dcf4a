/*
 * Normalizes dotted IPv4 text typed into the search grid. One method rewrites each number without
 * leading zeros, and one turns text that passes stricter digit checks into an IPAddress.
 */
using System.Net;

namespace UDPSearch
{
    /// <summary>
    /// 检查在 SearchDeviceWindow 表格中输入的地址。
    /// </summary>
    public static class JsonTool
    {
        /// <summary>
        /// 地址的普通点分形式（"192.168.001.010 " 得到 "192.168.1.10"）；
        /// 不是四个数字的文本只去掉首尾空白，其余不变。
        /// </summary>
        public static string PostalAddressCheck(string address)
        {
            string text = (address ?? "").Trim();
            string[] parts = text.Split('.');
            if (parts.Length != 4)
                return text;
            for (int i = 0; i < 4; i++)
            {
                // int.TryParse also accepts a sign, so "+1" becomes "1", while "-1" fails the sign
                // check and the trimmed text is returned.
                if (!int.TryParse(parts[i], out int value) || value < 0)
                    return text;
                parts[i] = value.ToString();
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// 写成四个 0 到 255 点分数字的 IPv4 地址，否则为 null。
        /// </summary>
        public static IPAddress Ipv4Ok(string address)
        {
            string[] parts = (address ?? "").Trim().Split('.');
            if (parts.Length != 4)
                return null;
            foreach (string part in parts)
            {
                // Each part must be one to three digits and nothing else, so signs, spaces and
                // empty parts fail. "010" passes, and "256" fails the 255 limit.
                if (part.Length == 0 || part.Length > 3 || part.Trim('0', '1', '2', '3', '4', '5', '6', '7', '8', '9').Length > 0
                    || int.Parse(part) > 255)
                    return null;
            }
            return IPAddress.Parse(PostalAddressCheck(address));
        }
    }
}

/*
 * Tests LocalTool's CRC helper and IPTool's address lookups, partly against fixed values and
 * partly against what the running machine reports through NetworkInterface. The IP tests therefore
 * depend on the host's adapters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using LocalTool.BaseINotify;
using LocalTool.Tools;
using Xunit;

namespace SafConfig.Tests
{
    public class LocalToolTests
    {
        [Fact]
        public void CheckSum_CCITT_GivesThePublishedCheckValue()
        {
            Assert.Equal(0x29B1, new CStructCrc().CheckSum_CCITT(Encoding.ASCII.GetBytes("123456789")));
            // An empty buffer must give 0xFFFF.
            Assert.Equal(0xFFFF, new CStructCrc().CheckSum_CCITT(new byte[0]));
        }

        [Fact]
        public void IPTool_ListsThisMachinesAddressesWithTheirInterfaces()
        {
            var tool = new IPTool();
            foreach (string entry in tool.GetLocalIPV4())
            {
                // Each GetLocalIPV4 entry holds the address before its first '-', so element 0 of
                // the split is the bare IPv4 text.
                string ip = entry.Split('-')[0];
                Assert.True(tool.IsLocalIPExist(ip));
            }
            var named = new List<string>();
            tool.FindIPWithNetName(ref named);
            // The loopback entry must be the address, the name FindIPName returns for it, and a
            // trailing '-', so both methods have to agree on that name.
            Assert.Contains("127.0.0.1-" + tool.FindIPName("127.0.0.1") + "-", named);
            Assert.NotEqual("", tool.FindIPName("127.0.0.1"));
            // An address not on this machine must be reported absent and have an empty name.
            Assert.False(tool.IsLocalIPExist("203.0.113.250"));
            Assert.Equal("", tool.FindIPName("203.0.113.250"));
        }

        [Fact]
        public void IPTool_GetLocalIPV6_GivesTheEthernetAdaptersIPv6Addresses()
        {
            var v6 = new List<string>();
            new IPTool().GetLocalIPV6(ref v6);
            Assert.All(v6, a => Assert.Equal(AddressFamily.InterNetworkV6, IPAddress.Parse(a).AddressFamily));
            bool anyV6 = NetworkInterface.GetAllNetworkInterfaces().Any(ni => ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet
                && ni.GetIPProperties().UnicastAddresses.Any(a => a.Address.AddressFamily == AddressFamily.InterNetworkV6));
            // The list must be non-empty exactly when some Ethernet adapter has an IPv6 unicast
            // address, so a host without one passes with an empty list.
            Assert.Equal(anyV6, v6.Count > 0);
        }
    }
}

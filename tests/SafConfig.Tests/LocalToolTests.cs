using System.Collections.Generic;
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
            Assert.Equal(0xFFFF, new CStructCrc().CheckSum_CCITT(new byte[0]));
        }

        [Fact]
        public void IPTool_ListsThisMachinesAddressesWithTheirInterfaces()
        {
            var tool = new IPTool();
            foreach (string entry in tool.GetLocalIPV4())
            {
                string ip = entry.Split('-')[0];
                Assert.True(tool.IsLocalIPExist(ip));
            }
            var named = new List<string>();
            tool.FindIPWithNetName(ref named);
            Assert.Contains("127.0.0.1-" + tool.FindIPName("127.0.0.1") + "-", named);
            Assert.NotEqual("", tool.FindIPName("127.0.0.1"));
            Assert.False(tool.IsLocalIPExist("203.0.113.250"));
            Assert.Equal("", tool.FindIPName("203.0.113.250"));
        }
    }
}

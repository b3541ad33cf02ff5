using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using Xunit;
using ZenreVex.Common;

namespace CalsaLia.Tests.ZenreVex.Live
{
    /// <summary>
    /// The emulator's table window is found through connections whose both ends are on this
    /// machine; these are the addresses that count as such.
    /// </summary>
    public class LocalIpAdressHelperTests
    {
        [Fact]
        public void OnlyLoopbackAndThisMachinesOwnAddressesAreLocal()
        {
            var helper = new LocalIpAdressHelper();
            var own = NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(x => x.GetIPProperties().UnicastAddresses)
                .Select(x => x.Address)
                .FirstOrDefault(x => !IPAddress.IsLoopback(x));

            Assert.True(helper.IsLocal("127.0.0.1"));
            Assert.True(helper.IsLocal("127.0.0.2"));
            if (own != null)
            {
                Assert.True(helper.IsLocal(own.ToString()));
            }
            Assert.False(helper.IsLocal("203.0.113.7"));
            Assert.False(helper.IsLocal("not an address"));
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace ZenreVex.Common
{
    /// <summary>
    /// Tells whether an address belongs to this machine: a loopback address or one of the
    /// addresses of its network interfaces, as they were when the helper was made.
    /// </summary>
    public class LocalIpAdressHelper
    {
        private readonly HashSet<IPAddress> localAddresses = new HashSet<IPAddress>(
            NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(x => x.GetIPProperties().UnicastAddresses)
                .Select(x => x.Address));

        public bool IsLocal(string ip)
        {
            return IPAddress.TryParse(ip, out var address)
                   && (IPAddress.IsLoopback(address) || this.localAddresses.Contains(address));
        }
    }
}

/*
 * Holds a network endpoint as address text plus port, and checks whether a recorded local
 * connection matches a given pair of endpoints. LocalIPConnection matches when one endpoint equals
 * its local address and one equals its outer address, in either direction.
 */
using System;
using System.Net;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Common
{
    public struct IPPort : IEquatable<IPEndPoint>
    {
        public IPPort(IPEndPoint endPoint)
        {
            Ip = endPoint.Address.ToString();
            Port = endPoint.Port;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IPPort Parse(string ipPort)
        {
            int a = ipPort.IndexOf(":", StringComparison.Ordinal);

            IPPort port = new IPPort();
            port.Ip = ipPort.Substring(0, a);
            port.Port = ipPort.Substring(a + 1, ipPort.Length - a - 1).ToInt();

            return port;
        }

        /// <summary>
        /// A default IPPort has Port 0, so it counts as empty whatever Ip holds.
        /// </summary>
        public bool IsEmpty => Port == 0;

        public string Ip;

        public int Port;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString() => $"{Ip}:{Port}";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(IPEndPoint endPoint)
        {
            if (endPoint == null)
                throw new ArgumentNullException(nameof(endPoint));

            // The address is compared as text, so it matches only when IPAddress.ToString gives
            // the same form stored in Ip.
            return endPoint.Address.ToString() == Ip && endPoint.Port == Port;
        }
    }

    public class LocalIPConnection
    {
        public IPPort LocalAddress;

        public IPPort OuterAddress;

        public int ProcessId;

        public NetworkProtocols Protocol;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Connects(IPPort source, IPPort destination)
        {
            if (LocalAddress.Equals(source) || LocalAddress.Equals(destination))
                return OuterAddress.Equals(source) || OuterAddress.Equals(destination);

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Connects(IPEndPoint source, IPEndPoint destination)
        {
            // These calls use IEquatable<IPEndPoint>.Equals, which throws ArgumentNullException if
            // either endpoint is null.
            if (LocalAddress.Equals(source) || LocalAddress.Equals(destination))
                return OuterAddress.Equals(source) || OuterAddress.Equals(destination);

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString() => $"{Protocol} {LocalAddress} {OuterAddress} {ProcessId}";
    }
}

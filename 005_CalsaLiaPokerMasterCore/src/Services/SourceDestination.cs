using System.Runtime.CompilerServices;

namespace CalsaLia.PokerMasterCore.Services
{
    /// <summary>
    /// One direction of a TCP connection; equal addresses and ports give equal keys.
    /// </summary>
    public class SourceDestination
    {
        public string IPSource { get; set; }
        public int PortSource { get; set; }
        public string IPDestination { get; set; }
        public int PortDestination { get; set; }

        public SourceDestination()
        {
        }

        public SourceDestination(string ipSource, int portSource, string ipDestination, int portDestination)
        {
            IPSource = ipSource;
            PortSource = portSource;
            IPDestination = ipDestination;
            PortDestination = portDestination;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            return obj is SourceDestination other &&
                   IPSource == other.IPSource && PortSource == other.PortSource &&
                   IPDestination == other.IPDestination && PortDestination == other.PortDestination;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = IPSource?.GetHashCode() ?? 0;
                hash = (hash * 397) ^ PortSource;
                hash = (hash * 397) ^ (IPDestination?.GetHashCode() ?? 0);
                return (hash * 397) ^ PortDestination;
            }
        }
    }
}

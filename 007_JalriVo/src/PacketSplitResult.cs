/*
 * Links a packet that was split with the packets it was split into.
 */
using System.Collections.Generic;

namespace JalriVo
{
public class PacketSplitResult
{
    public PacketReceivedEventArgs SplittedPacket;

    public List<PacketReceivedEventArgs> ResultedPackets;
}
}

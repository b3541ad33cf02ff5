/*
 * Pairs one packet split result with the list of packets pulled out of a buffer.
 */
using System.Collections.Generic;

namespace JalriVo
{
public class PacketBufferExtractResult
{
    public PacketSplitResult PacketSplit;

    public List<PacketReceivedEventArgs> ExtractedPackets;
}
}

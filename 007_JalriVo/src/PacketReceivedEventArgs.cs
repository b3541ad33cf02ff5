/*
 * Holds one captured network packet: its header and payload bytes, the source and destination
 * endpoints, a sequence number and several timestamps, with text and copy helpers.
 */
using System;
using System.Runtime.CompilerServices;

namespace JalriVo
{
public class PacketReceivedEventArgs : EventArgs
{
    /// <summary>
    /// Both address properties need Source or Destination to be set, or reading them throws.
    /// </summary>
    public string IPSource { [MethodImpl(MethodImplOptions.NoInlining)] get { return Source.Address.ToString(); } }
    public string IPDestination { [MethodImpl(MethodImplOptions.NoInlining)] get { return Destination.Address.ToString(); } }

    public byte[] Header;
    public byte[] Bytes;

    public System.Net.IPEndPoint Source;
    public System.Net.IPEndPoint Destination;

    public DateTime CreatedTimeStamp;
    public DateTime PushedTimeStamp;

    public UInt32 SequenceNumber;

    public DateTime DateAddedToBuffer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
    {
        // Needs Bytes to be non-null, since it reads Bytes.Length.
        return string.Format("{0} bytes, #{1}, {2} -> {3} created at {4} pushed at {5}", Bytes.Length, SequenceNumber, Source, Destination, CreatedTimeStamp, PushedTimeStamp);
    }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PacketReceivedEventArgs Clone()
    {
        // Header, Bytes and both endpoints are reference types, so the new object holds the same
        // instances as this one; only the value-type fields are copied.
        return new PacketReceivedEventArgs
        {
            Header = Header,
            Bytes = Bytes,
            Source = Source,
            Destination = Destination,
            CreatedTimeStamp = CreatedTimeStamp,
            PushedTimeStamp = PushedTimeStamp,
            SequenceNumber = SequenceNumber,
            DateAddedToBuffer = DateAddedToBuffer
        };
    }
}
}

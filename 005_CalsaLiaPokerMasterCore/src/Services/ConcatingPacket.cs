using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Services
{
    /// <summary>
    /// The fragments of one packet collected so far. PacketLength is the whole packet's length,
    /// header included, as its length field gives it. Fragments are joined in the order they are
    /// added; the sequence number is not needed for that.
    /// </summary>
    public class ConcatingPacket<T>
    {
        private readonly List<byte> bytes = new List<byte>();

        public readonly int PacketLength;
        public readonly DateTime CreatedTimeStamp;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConcatingPacket(byte[] startingBytes, int packetLength, DateTime createdTimeStamp, uint sequenceNumber)
        {
            this.bytes.AddRange(startingBytes);
            this.PacketLength = packetLength;
            this.CreatedTimeStamp = createdTimeStamp;
        }

        public bool IsComplete
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.bytes.Count >= this.PacketLength; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(byte[] fragment)
        {
            this.bytes.AddRange(fragment);
        }

        /// <summary>
        /// Reads the packet once exactly PacketLength bytes are collected, skipping headerLength
        /// bytes. Fewer or more bytes, or a body that is no message, give false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryParse(int headerLength, out T packet)
        {
            packet = default(T);
            if (this.bytes.Count != this.PacketLength)
            {
                return false;
            }

            try
            {
                using (var memoryStream = new MemoryStream(this.bytes.ToArray(), headerLength, this.bytes.Count - headerLength))
                {
                    packet = Serializer.Deserialize<T>(memoryStream);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return packet != null;
        }
    }
}

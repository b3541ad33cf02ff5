using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace CalsaLia.PokerMasterCore.Services
{
    /// <summary>
    /// The unfinished packets of one connection direction. A fragment without the start marker
    /// continues the latest packet that still lacks bytes.
    /// </summary>
    public class ConcatingPacketsSet<T>
    {
        private readonly ILoggerPM logger;
        private readonly List<ConcatingPacket<T>> packets = new List<ConcatingPacket<T>>();
        private DateTime lastTimeStamp;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConcatingPacketsSet(ILoggerPM logger)
        {
            this.logger = logger;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConcatingPacket<T> AddStartingPacket(byte[] bytes, int packetLength, DateTime createdTimeStamp, uint sequenceNumber)
        {
            UpdateTimeStamp(createdTimeStamp);
            var packet = new ConcatingPacket<T>(bytes, packetLength, createdTimeStamp, sequenceNumber);
            this.packets.Add(packet);
            return packet;
        }

        /// <summary>
        /// Null when no packet waits for more bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConcatingPacket<T> AddPartialPacket(byte[] bytes, DateTime createdTimeStamp, uint sequenceNumber)
        {
            UpdateTimeStamp(createdTimeStamp);
            var packet = this.packets.LastOrDefault(x => !x.IsComplete);
            if (packet == null)
            {
                this.logger?.LogWarning($"Partial packet #{sequenceNumber} has no starting packet");
                return null;
            }

            packet.Add(bytes);
            return packet;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(ConcatingPacket<T> packet)
        {
            this.packets.Remove(packet);
        }

        /// <summary>
        /// Drops the packets started more than maxAgeMs before the latest fragment of this set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveExpiredPackets(int maxAgeMs)
        {
            this.packets.RemoveAll(x => (this.lastTimeStamp - x.CreatedTimeStamp).TotalMilliseconds > maxAgeMs);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateTimeStamp(DateTime timeStamp)
        {
            if (timeStamp > this.lastTimeStamp)
            {
                this.lastTimeStamp = timeStamp;
            }
        }
    }
}

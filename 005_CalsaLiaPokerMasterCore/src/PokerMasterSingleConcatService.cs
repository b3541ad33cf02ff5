/*
 * Rebuilds server-to-client packets from captured payloads, keeping at most one unfinished packet
 * per endpoint pair in _packetsBytes. Each payload takes one of three paths. A marker payload
 * whose header length equals its own size is deserialized at once. Any other marker payload opens
 * a fresh buffer, replacing any unfinished one. Other payloads are appended to the open buffer,
 * which is dropped once it parses.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using JalriVo;
using ProtoBuf;

namespace CalsaLia.PokerMasterCore
{
   public partial class PokerMasterSingleConcatService : IPokerMasterConcatService
   {
      private readonly ILoggerPM _logger;
      /// <summary>
      /// Serializes TryParse calls so the shared buffer dictionary is never read and changed by two
      /// threads at once.
      /// </summary>
      private readonly object _lock = new object();

      // parse the packet received
      [MethodImpl(MethodImplOptions.NoInlining)]
      public SCPacket TryParse(PacketReceivedEventArgs e)
      {
         lock (_lock)
         {
            SourceDestination packetsSourceDestination = new SourceDestination(e.IPSource, e.Source.Port,
               e.IPDestination, e.Destination.Port);

            bool isStartingPacket = PokerMasterPacketConcatService.IsStartingPacket(e.Bytes);
            // The length is read only when the marker is present; for continuation payloads it
            // stays 0, so the single-packet test below cannot match them.
            int packetByteLength = isStartingPacket
               ? PokerMasterPacketConcatService.ReadPacketLength(e.Bytes)
               : 0;

            // single packet
            if (isStartingPacket && packetByteLength == e.Bytes.Length)
            {
               SCPacket packet = PokerMasterPacketConcatService.TryParseSCPacket(e.Bytes);

               return packet;
            }

            // starting packet
            if (isStartingPacket)
            {
               // A new marker payload while a buffer is open means the earlier packet never
               // completed. That packet is logged and discarded, which also keeps the Add below
               // from throwing on a duplicate key.
               if (_packetsBytes.ContainsKey(packetsSourceDestination))
               {
                  _logger?.LogWarning(
                     "Trying to parse starting packet while previous packet has not been fully received.");
                  _packetsBytes.Remove(packetsSourceDestination);
               }

               _packetsBytes.Add(packetsSourceDestination,
                  new ConcatingPacket<SCPacket>(e.Bytes,
                     PokerMasterPacketConcatService.ReadPacketLength(e.Bytes),
                     e.CreatedTimeStamp, e.SequenceNumber));

               return null;
            }

            // partial packets are sent without any additional flag
            if (!_packetsBytes.ContainsKey(packetsSourceDestination))
            {
               // Continuation payloads carry no flag of their own, so with no open buffer there is
               // nothing to attach them to and they are dropped.
               _logger?.LogWarning($"Trying to parse partial packet #{e.SequenceNumber} while starting packet has not been received yet");
               return null;
            }

            ConcatingPacket<SCPacket> concatingPackets = _packetsBytes[packetsSourceDestination];
            concatingPackets.Add(e.Bytes);

            if (concatingPackets.TryParse(5, out SCPacket parsedPacket))
            {
               // Removing the finished buffer lets the next marker payload open a new one without
               // the unfinished-packet warning.
               _packetsBytes.Remove(packetsSourceDestination);
               return parsedPacket;
            }

            return null;
         }
      }
   }
}

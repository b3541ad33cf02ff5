/*
 * Reassembles server-to-client packets from captured payloads, keeping a set of in-progress
 * packets per endpoint pair that is created on first use. TryParse adds each payload to its set as
 * a starting or continuation piece and tries to parse the updated entry. On success it removes
 * that entry; otherwise it prunes expired entries and returns null. The static helpers recognise
 * the three-byte marker, read the big-endian length in bytes 3 and 4, search for the marker, and
 * deserialize the protobuf body that follows the five-byte header.
 */
using CalsaLia.PokerMasterCore.Packets;
using JalriVo;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace CalsaLia.PokerMasterCore.Services
{
   public partial class PokerMasterPacketConcatService : IPokerMasterConcatService
   {
      private readonly ILoggerPM _logger;
      private object _lock = new object();

      /// <summary>
      /// Looks up the set for this endpoint pair and adds an empty one with the shared logger when
      /// it is absent, so the caller always receives a set.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private ConcatingPacketsSet<SCPacket> GetOrAddPacketSet(string ipSource, int portSource, string ipDestination, int portDestination)
      {
         var key = new SourceDestination
         {
            IPSource = ipSource,
            PortSource = portSource,
            IPDestination = ipDestination,
            PortDestination = portDestination
         };

         ConcatingPacketsSet<SCPacket> set;

         bool isAlreadyContained = _packetsBytes.TryGetValue(key, out set);

         if (!isAlreadyContained)
         {
            _packetsBytes.Add(key, set = new ConcatingPacketsSet<SCPacket>(_logger));
         }

         return set;
      }

      // parse the packet received
      [MethodImpl(MethodImplOptions.NoInlining)]
      public SCPacket TryParse(PacketReceivedEventArgs e)
      {
         lock (_lock)
         {               
            ConcatingPacketsSet<SCPacket> concatingPackets = GetOrAddPacketSet(e.IPSource, e.Source.Port, e.IPDestination, e.Destination.Port);

            ConcatingPacket<SCPacket> concatingPacketUpdated;

            // Passed to the entry's TryParse; it matches the five header bytes that
            // TryParseSCPacket skips.
            int packetLength = 5;
            bool isStartingPacket = IsStartingPacket(e.Bytes);

            if (isStartingPacket)
            {
               concatingPacketUpdated = concatingPackets.AddStartingPacket(e.Bytes, ReadPacketLength(e.Bytes), e.CreatedTimeStamp, e.SequenceNumber);
            }
            else
            {
               concatingPacketUpdated = concatingPackets.AddPartialPacket(e.Bytes, e.CreatedTimeStamp, e.SequenceNumber);

            }

            if (concatingPacketUpdated == null || !concatingPacketUpdated.TryParse(packetLength, out SCPacket parsedPacket))
            {
               // Pruning with 3000 runs only on calls that yield no packet, so stale unfinished
               // entries are cleared as further payloads arrive.
               concatingPackets.RemoveExpiredPackets(3000);

               return null;
            }

            // Completed entries are removed so the set keeps only unfinished packets.
            concatingPackets.Remove(concatingPacketUpdated);

            return parsedPacket;
         }
      }

      // read bytes 3 and 4 of the packet
      // they represent the length of the packet (big-endian)
      [MethodImpl(MethodImplOptions.NoInlining)]
      public static int ReadPacketLength(byte[] bytes)
      {
         // Fewer than five bytes cannot hold both the marker and the length, so 0 is returned.
         if (bytes == null || bytes.Length < 5)
         {
            return 0;
         }

         byte[] packetByteSize = new byte[] { bytes[3], bytes[4] };

         // BitConverter reads in machine order, so on little-endian hosts the pair is swapped. For
         // example, bytes 3 and 4 of 0x01, 0x2C become 0x2C, 0x01 and read as 300.
         if (BitConverter.IsLittleEndian)
         {
            Array.Reverse(packetByteSize);
         }

         return BitConverter.ToUInt16(packetByteSize, 0);
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      public static bool IsStartingPacket(byte[] bytes)
      {
         // Requiring at least five bytes means ReadPacketLength can read bytes 3 and 4 whenever
         // this returns true.
         return bytes != null && bytes.Length >= 5 && StartsWith(bytes, new byte[] { 0xFE, 0x00, 0x00 });
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public static bool StartsWith(byte[] bytes, byte[] byteSequence)
      {
         if (bytes == null || byteSequence == null || bytes.Length < byteSequence.Length)
         {
            return false;
         }

         for (int i = 0; i < byteSequence.Length; ++i)
         {
            if (byteSequence[i] != bytes[i])
            {
               return false;
            }
         }

         return true;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public static int? FindStartingPosition(byte[] bytes, int startingIndex)
      {
         return FindBytes(bytes, new [] { (byte)0xFE, (byte)0x00, (byte)0x00 }, startingIndex);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public static SCPacket TryParseSCPacket(byte[] bytes)
      {
         using (var memoryStream = new MemoryStream(bytes))
         {
            // Skips the marker and the two length bytes so deserialization starts at the body.
            memoryStream.Seek(5, SeekOrigin.Begin);

            try
            {
               // Any deserialization error is swallowed and becomes a null result, so callers
               // cannot tell a malformed body from a failed parse.
               return Serializer.Deserialize<SCPacket>(memoryStream);
            }
            catch (Exception)
            {
               // could not parse SCPacket
               return null;
            }
         }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private static int? FindBytes(byte[] src, byte[] find, int startIndex = 0)
      {
         // Returns the first index at or after startIndex where every byte of find matches, or
         // null if none matches.
         for (int i = startIndex; i < src.Length - find.Length; ++i)
         {
            bool found = true;
            for (int j = 0; j < find.Length; ++j)
            {
               if (find[j] != src[i + j])
               {
                  found = false;
                  break;
               }
            }

            if (found)
            {
               return i;
            }
         }

         return null;
      }
   }
}

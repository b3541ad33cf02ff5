/*
 * Builds the inputs for the PokerMaster packet tests: a protobuf-serialized SCPacket is framed
 * with a start marker and a two-byte length, cut at chosen offsets, and wrapped as received
 * fragments with consecutive sequence numbers and one shared timestamp. The logger keeps warnings
 * so tests can count dropped fragments, and the decryptor returns each body unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using CalsaLia.PokerMasterCore;
using CalsaLia.PokerMasterCore.Packets;
using JalriVo;
using ProtoBuf;

namespace CalsaLia.Tests.PokerMasterCore
{
    /// <summary>
    /// Drops plain messages and keeps each warning in order, so a test can count how many fragments
    /// a service refused.
    /// </summary>
    internal class RecordingLogger : ILoggerPM
    {
        public readonly List<string> Warnings = new List<string>();

        public void LogMessage(string message)
        {
        }

        public void LogWarning(string message)
        {
            Warnings.Add(message);
        }
    }

    /// <summary>
    /// The bodies in these tests are not encrypted: the decryptor hands them on as they are.
    /// </summary>
    internal class PassThroughDecryptor : IPokerMasterBodyDecryptor
    {
        public byte[] Decrypt(byte[] body, byte[] key)
        {
            return body;
        }
    }

    internal class FixedNow : IDateTimeNowProvider
    {
        public DateTime DateTimeNow { get; set; }
    }

    internal static class PacketFixtures
    {
        /// <summary>
        /// One fixed time given to every fragment, so no test depends on the clock.
        /// </summary>
        public static readonly DateTime Now = new DateTime(2026, 3, 4, 12, 0, 0);

        public static byte[] Serialize<T>(T message)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, message);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Start marker FE 00 00, then the whole length (header included) big-endian, then the body.
        /// </summary>
        public static byte[] Frame(SCPacket packet)
        {
            var body = Serialize(packet);
            // The length counts the five header bytes, so a 295-byte body gives 300, written as
            // 0x01 0x2C; only two bytes are written, so a whole frame must stay below 65536 bytes.
            int length = body.Length + 5;
            return new byte[] { 0xFE, 0x00, 0x00, (byte)(length >> 8), (byte)length }.Concat(body).ToArray();
        }

        public static SCPacket Packet(long uuid, int bodyLength)
        {
            // Body bytes repeat 1 to 7 and are never zero, so the same call always builds the same
            // body for comparison.
            return new SCPacket { Uuid = uuid, Body = Enumerable.Range(0, bodyLength).Select(x => (byte)(x % 7 + 1)).ToArray() };
        }

        /// <summary>
        /// Cuts are absolute offsets in ascending order; Split(350 bytes, 100, 200) gives the parts
        /// 0–99, 100–199 and 200–349.
        /// </summary>
        public static List<byte[]> Split(byte[] bytes, params int[] cuts)
        {
            var parts = new List<byte[]>();
            int start = 0;
            // The total length is added as a last cut, so the final part always runs to the end of
            // the bytes.
            foreach (var cut in cuts.Concat(new[] { bytes.Length }))
            {
                parts.Add(bytes.Skip(start).Take(cut - start).ToArray());
                start = cut;
            }

            return parts;
        }

        public static PacketReceivedEventArgs Fragment(byte[] bytes, uint sequenceNumber, DateTime pushed)
        {
            // Both endpoints are fixed, and the created and pushed times are both set to the given
            // time.
            return new PacketReceivedEventArgs
            {
                Bytes = bytes,
                Source = new IPEndPoint(IPAddress.Parse("192.0.2.10"), 4000),
                Destination = new IPEndPoint(IPAddress.Parse("192.0.2.20"), 50000),
                SequenceNumber = sequenceNumber,
                CreatedTimeStamp = pushed,
                PushedTimeStamp = pushed
            };
        }

        public static List<PacketReceivedEventArgs> Fragments(List<byte[]> parts, DateTime pushed)
        {
            // Sequence numbers start at 1 and follow the list order.
            return parts.Select((x, i) => Fragment(x, (uint)(i + 1), pushed)).ToList();
        }
    }
}

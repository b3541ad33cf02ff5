/*
 * Tests the extractor that finds whole packets in a buffer of received fragments. Fragments are
 * taken only once they are old enough by the fixed clock. A fragment that holds one packet's tail
 * and the next packet's head is split in two, and overlong or unreadable data gives null. CanParse
 * is tested for how a session key affects whether state-change bodies are accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalsaLia.PokerMasterCore;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using JalriVo;
using JalriVo.Traffic;
using Xunit;
using static CalsaLia.Tests.PokerMasterCore.PacketFixtures;

namespace CalsaLia.Tests.PokerMasterCore
{
    public class PacketBufferExtractClientTests
    {
        /// <summary>
        /// Each client gets a fixed clock at Now, so fragment ages in the tests are exact; a
        /// session can be passed in to supply keys.
        /// </summary>
        private static PokerMasterPacketBufferExtractClient Client(PokerMasterSessionService session = null)
        {
            return new PokerMasterPacketBufferExtractClient(
                session ?? new PokerMasterSessionService(null, new PassThroughDecryptor(), null),
                new PassThroughDecryptor(), new FixedNow { DateTimeNow = Now }, null);
        }

        [Fact]
        public void FragmentsOldEnoughAreTakenOutAsOnePacket()
        {
            // A stray fragment, older than the rest, sits in front of the packet. Only the three
            // fragments of the framed packet, split at 100 and 200, come out.
            var stray = Fragment(new byte[] { 1, 2, 3, 4, 5, 6 }, 1, Now.AddSeconds(-3));
            var fragments = Fragments(Split(Frame(Packet(77, 300)), 100, 200), Now.AddSeconds(-2));
            var buffer = new List<PacketReceivedEventArgs> { stray }.Concat(fragments).ToList();

            var result = Client().Extract(buffer);

            Assert.Equal(fragments, result.ExtractedPackets);
            // No fragment had to be cut, so there is no split.
            Assert.Null(result.PacketSplit);
        }

        [Fact]
        public void APacketWithAFragmentStillTooYoungStaysInTheBuffer()
        {
            var fragments = Fragments(Split(Frame(Packet(77, 300)), 100, 200), Now.AddSeconds(-2));
            // One fragment only half a second old holds back the whole packet even though the
            // others are two seconds old; a lone five-byte fragment gives nothing either.
            fragments[2].PushedTimeStamp = Now.AddMilliseconds(-500);

            Assert.Null(Client().Extract(fragments));
            Assert.Null(Client().Extract(new List<PacketReceivedEventArgs> { Fragment(new byte[] { 1, 2, 3, 4, 5 }, 1, Now.AddSeconds(-2)) }));
        }

        [Fact]
        public void AFragmentCarryingTheNextPacketsStartIsSplit()
        {
            var first = Split(Frame(Packet(77, 300)), 100);
            var second = Split(Frame(Packet(78, 300)), 50);
            // The middle fragment carries the end of the first packet followed by the start of the
            // second.
            var buffer = Fragments(new List<byte[]> { first[0], first[1].Concat(second[0]).ToArray(), second[1] }, Now.AddSeconds(-2));

            var result = Client().Extract(buffer);

            // Two fragments are extracted: the first one and the first packet's share of the
            // middle one. The split keeps the original middle fragment, and its second piece holds
            // the next packet's start with sequence number 3.
            Assert.Equal(2, result.ExtractedPackets.Count);
            Assert.Equal(first[1], result.ExtractedPackets[1].Bytes);
            Assert.Same(buffer[1], result.PacketSplit.SplittedPacket);
            Assert.Equal(second[0], result.PacketSplit.ResultedPackets[1].Bytes);
            Assert.Equal(3u, result.PacketSplit.ResultedPackets[1].SequenceNumber);
        }

        [Fact]
        public void TooManyBytesWithoutANextStartOrUnreadableBytesGiveNothing()
        {
            var bytes = Frame(Packet(77, 300));
            // Three extra bytes after a full frame cannot start another packet, so nothing is
            // extracted; the second buffer holds bytes that form no frame.
            var overlong = Fragments(Split(bytes.Concat(new byte[] { 9, 9, 9 }).ToArray(), 100), Now.AddSeconds(-2));
            var garbage = Fragments(new List<byte[]> { new byte[] { 0xFE, 0, 0, 0, 12, 0xFF, 0xFF }, new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF } }, Now.AddSeconds(-2));

            Assert.Null(Client().Extract(overlong));
            Assert.Null(Client().Extract(garbage));
        }

        [Fact]
        public void WithAFreshKeyAStateChangeBodyMustDecryptToAState()
        {
            var session = new PokerMasterSessionService(null, new PassThroughDecryptor(), null);
            // A key verified just now is set for user 77, so state-change bodies for that user are
            // checked.
            session.SetKey(77, new TrafficKey { KeyBytes = new byte[] { 1 }, LastVerifiedDate = DateTime.Now });
            var state = Serialize(new SCGameRoomStateChange { HandStateInfo = new HandStateInfo { GameNumber = 5 } });
            var good = new SCPacket { ECmd = TEXAS_CMD.Cmd_SCGameRoomStateChange, Uuid = 77, Body = state };
            var bad = new SCPacket { ECmd = TEXAS_CMD.Cmd_SCGameRoomStateChange, Uuid = 77, Body = new byte[] { 0xFF, 0xFF, 0xFF } };
            var unknownUser = new SCPacket { ECmd = TEXAS_CMD.Cmd_SCGameRoomStateChange, Uuid = 78, Body = new byte[] { 0xFF, 0xFF, 0xFF } };

            Assert.True(Client(session).CanParse(Frame(good).ToList()));
            Assert.False(Client(session).CanParse(Frame(bad).ToList()));
            // User 78 has no key in the session, and the same unreadable body is accepted for that
            // user.
            Assert.True(Client(session).CanParse(Frame(unknownUser).ToList()));
        }
    }
}

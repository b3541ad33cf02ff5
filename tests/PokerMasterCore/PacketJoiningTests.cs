/*
 * Checks how PokerMasterPacketConcatService and PokerMasterSingleConcatService join framed
 * fragments into packets. TryParse returns null until the collected bytes match the framed length,
 * and then returns the decoded packet. Fragments with no start marker, frames whose declared
 * length is wrong, and unfinished packets interrupted by a new start are all refused, and each of
 * these logs a warning.
 */
using System.Linq;
using CalsaLia.PokerMasterCore;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using Xunit;
using static CalsaLia.Tests.PokerMasterCore.PacketFixtures;

namespace CalsaLia.Tests.PokerMasterCore
{
    public class PacketJoiningTests
    {
        [Fact]
        public void ConcatServiceJoinsAPacketSplitOverSeveralFragments()
        {
            var sent = Packet(77, 300);
            // Cutting at 100 and 200 gives three fragments, and only the third one completes the
            // frame.
            var fragments = Fragments(Split(Frame(sent), 100, 200), Now);
            var service = new PokerMasterPacketConcatService(new RecordingLogger());

            Assert.Null(service.TryParse(fragments[0]));
            Assert.Null(service.TryParse(fragments[1]));
            var packet = service.TryParse(fragments[2]);

            Assert.Equal(77, packet.Uuid);
            Assert.Equal(sent.Body, packet.Body);
        }

        [Fact]
        public void SingleConcatServiceJoinsFragmentsAndTakesWholePacketsAtOnce()
        {
            var service = new PokerMasterSingleConcatService(new RecordingLogger());
            var fragments = Fragments(Split(Frame(Packet(77, 300)), 150), Now);

            Assert.Null(service.TryParse(fragments[0]));
            // The second fragment brings the bytes up to the declared length, so the packet comes
            // out of this call.
            Assert.Equal(77, service.TryParse(fragments[1]).Uuid);
            // A whole frame in a single fragment comes out of that one call, right after the
            // packet that was joined before it.
            Assert.Equal(78, service.TryParse(Fragment(Frame(Packet(78, 20)), 3, Now)).Uuid);
        }

        [Fact]
        public void FragmentsWithoutAStartMarkerAreDropped()
        {
            // parts[1] is the tail of the frame and has no FE 00 00 start, so both services must
            // drop it.
            var parts = Split(Frame(Packet(77, 300)), 150);
            var logger = new RecordingLogger();
            var concat = new PokerMasterPacketConcatService(logger);
            var single = new PokerMasterSingleConcatService(logger);

            Assert.Null(concat.TryParse(Fragment(parts[1], 2, Now)));
            Assert.Null(single.TryParse(Fragment(parts[1], 2, Now)));

            // The two services share one logger, and each logs one warning for its dropped
            // fragment.
            Assert.Equal(2, logger.Warnings.Count);
            // Four bytes hold the marker but not the whole length field, so they do not count as a
            // start.
            Assert.False(PokerMasterPacketConcatService.IsStartingPacket(new byte[] { 0xFE, 0x00, 0x00, 0x01 }));
        }

        [Fact]
        public void APacketWhoseLengthDoesNotMatchItsBytesIsNeverRead()
        {
            var bytes = Frame(Packet(77, 300));
            // Byte 4 is the low byte of the length, so the declared length no longer matches the
            // bytes that follow.
            bytes[4]--;
            var parts = Split(bytes, 150);
            var concat = new PokerMasterPacketConcatService(new RecordingLogger());
            var single = new PokerMasterSingleConcatService(new RecordingLogger());

            Assert.Null(concat.TryParse(Fragment(parts[0], 1, Now)));
            Assert.Null(concat.TryParse(Fragment(parts[1], 2, Now)));
            Assert.Null(single.TryParse(Fragment(parts[0], 1, Now)));
            Assert.Null(single.TryParse(Fragment(parts[1], 2, Now)));
        }

        [Fact]
        public void ANewStartWhileAPacketIsUnfinishedDiscardsItInTheSingleService()
        {
            var logger = new RecordingLogger();
            var service = new PokerMasterSingleConcatService(logger);
            var first = Split(Frame(Packet(77, 300)), 150);
            var second = Split(Frame(Packet(78, 300)), 150);

            service.TryParse(Fragment(first[0], 1, Now));
            // The second start arrives before the first packet is complete, so the first is
            // discarded and one warning is logged.
            service.TryParse(Fragment(second[0], 2, Now));

            Assert.Equal(78, service.TryParse(Fragment(second[1], 3, Now)).Uuid);
            Assert.Single(logger.Warnings);
        }

        [Fact]
        public void TheLengthIsReadBigEndianFromBytesThreeAndFour()
        {
            // 0x01 and 0x2C read big-endian give 1 × 256 + 44 = 300.
            Assert.Equal(300, PokerMasterPacketConcatService.ReadPacketLength(new byte[] { 0xFE, 0, 0, 0x01, 0x2C }));
            // With only four bytes there is no complete length field, and the read gives 0.
            Assert.Equal(0, PokerMasterPacketConcatService.ReadPacketLength(new byte[] { 0xFE, 0, 0, 0x01 }));
        }
    }
}

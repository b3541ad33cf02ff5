using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using CalsaLia.PokerMasterCore.Helpers;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using JalriVo;
using JalriVo.Common;
using JalriVo.Traffic;

namespace CalsaLia.PokerMasterCore
{
	public class PokerMasterPacketBufferExtractClient
	{
		readonly PokerMasterSessionService sessionService;
		readonly IPokerMasterBodyDecryptor bodyDecryptor;
		readonly IDateTimeNowProvider dateTimeProvider;
		readonly ILoggerPM logger;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PokerMasterPacketBufferExtractClient(PokerMasterSessionService sessionService,
			IPokerMasterBodyDecryptor bodyDecryptor, IDateTimeNowProvider dateTimeProvider, ILoggerPM logger)
		{
			this.sessionService = sessionService;
			this.bodyDecryptor = bodyDecryptor;
			this.dateTimeProvider = dateTimeProvider;
			this.logger = logger;
		}

		/// <summary>
		/// Packets younger than this many milliseconds stay in the buffer.
		/// </summary>
		public static int ExtractPacketDelayMs = 1000;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PacketBufferExtractResult Extract(List<PacketReceivedEventArgs> buffer)
		{
			// Packets before the first starting packet are skipped. Null means nothing can be
			// extracted yet.
			int startingPacketIndex = buffer.IndexOf(x => PokerMasterPacketConcatService.IsStartingPacket(x.Bytes));
			if (startingPacketIndex < 0)
				return null;

			int packetLength = PokerMasterPacketConcatService.ReadPacketLength(buffer.ElementAt(startingPacketIndex).Bytes);

			List<byte> bytes = new List<byte>();
			List<PacketReceivedEventArgs> extractedPackets = new List<PacketReceivedEventArgs>();
			for (int i = startingPacketIndex; i < buffer.Count; i++)
			{
				PacketReceivedEventArgs packet = buffer.ElementAt(i);

				bytes.AddRange(packet.Bytes);
				extractedPackets.Add(packet);
				// If any packet in the run is still too young, the method waits, so later
				// fragments can still join.
				TimeSpan diff = dateTimeProvider.DateTimeNow - packet.PushedTimeStamp;
				if (diff.TotalMilliseconds < ExtractPacketDelayMs)
					return null;

				if (bytes.Count == packetLength)
				{
					// A single packet of exactly the right length is accepted without parsing. A
					// joined run must parse.
					if (extractedPackets.Count != 1 && !CanParse(bytes))
						return null;

					return new PacketBufferExtractResult { ExtractedPackets = extractedPackets };
				}
				else if (bytes.Count > packetLength)
				{
					// On overshoot, the last packet is split only when its bytes from a new start
					// to the end equal the excess. Example: length 100, 130 bytes collected, last
					// packet 50 bytes, start at 20 gives 30 = 30.
					int? startPosition = PokerMasterPacketConcatService.FindStartingPosition(packet.Bytes, 1);
					if (startPosition != null && startPosition != 0)
					{
						if (bytes.Count - packetLength == packet.Bytes.Length - startPosition)
						{
							PacketReceivedEventArgs firstPacket = packet.Clone();
							firstPacket.Bytes = packet.Bytes.GetRange(0, startPosition.Value);

							PacketReceivedEventArgs secondPacket = packet.Clone();
							secondPacket.Bytes = packet.Bytes.GetRange(startPosition.Value, packet.Bytes.Length - startPosition.Value);
							// The second half takes the next sequence number.
							secondPacket.SequenceNumber = secondPacket.SequenceNumber + 1;

							bytes.RemoveRange(bytes.Count - packet.Bytes.Length, packet.Bytes.Length);
							bytes.AddRange(firstPacket.Bytes);
							if (CanParse(bytes))
							{
								extractedPackets.Remove(packet);
								extractedPackets.Add(firstPacket);

								return new PacketBufferExtractResult
								{
									ExtractedPackets = extractedPackets,
									PacketSplit = new PacketSplitResult()
									{
										SplittedPacket = packet,
										ResultedPackets = new List<PacketReceivedEventArgs>() { firstPacket, secondPacket }
									}
								};
							}

							return null;
						}
					}

					return null;
				}
			}

			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool CanParse(List<byte> bytes)
		{
			try
			{
				SCPacket result = PokerMasterPacketConcatService.TryParseSCPacket(bytes.ToArray());
				if (result == null)
					return false;

				if (result.ECmd != TEXAS_CMD.Cmd_SCGameRoomStateChange)
					return true;

				// The body is checked only when a key was verified within the last 300000 ms,
				// which is 5 minutes. Otherwise a parsed header is enough.
				TrafficKey playerKey = sessionService.FindKey(result.Uuid);
				if (playerKey == null || playerKey.SinceVerified.TotalMilliseconds > 300000)
					return true;

				byte[] bodyParsed = bodyDecryptor.Decrypt(result.Body, playerKey.KeyBytes);
				if (bodyParsed == null)
					return false;

				return ProtoHelperPM.TryDeserialize<SCGameRoomStateChange>(bodyParsed) != null;
			}
			catch (Exception exception)
			{
				// Any exception counts as unparsable.
				logger?.LogMessage("Exception trying to parse packet \n" + exception);
				return false;
			}
		}
	}
}

/*
 * Holds one poker hand's table, board, pot and per-seat player state as it comes off the wire in
 * protobuf form, and turns it into a StartHandLive record. Most members are plain protobuf fields.
 * Lookup helpers search either the full player list or only the non-empty entries, and the index
 * each returns is counted in that same list. ToStartHandLive relies on the table-size lookup
 * tables at the bottom to renumber seats. Those tables throw for any table size other than 2, 6,
 * 7, 8 or 9.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using CalsaLia.PokerMasterCore.Helpers;
using JalriVo;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Meta;

namespace CalsaLia.PokerMasterCore.Packets
{
	/// <summary>
	/// ProtoMember numbers fix the binary field order, so changing them breaks decoding of existing
	/// payloads. Members marked JsonIgnore are still decoded from protobuf but left out of JSON
	/// output.
	/// </summary>
	[ProtoContract]
	public class HandStateInfo
	{
		[ProtoMember(1)]
		public GameTypes EGameTypes { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(2)]
		public TableInfo TableInfo { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(3)]
		[JsonIgnore]
		public SNGGameRoomBaseInfo StSNGGameRoomBaseInfo { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(4)]
		public HandStates HandState { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(5)]
		public Int32[] BoardCardsIds { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(6)]
		[JsonIgnore]
		public Int64[] VCurrentPots { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(7)]
		public List<PMPlayerHandStateInfo> PlayerHandStateInfos { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Int32 IndexOf(String nickname)
		{
			// First throws InvalidOperationException when no non-empty player has this nickname.
			// The returned index counts empty entries too, so it is not comparable with
			// DealerIndex.
			return this.PlayerHandStateInfos.IndexOf(this.PlayerHandStateInfos.First(x => x.Nickname == nickname && !x.IsEmpty));
		}

		/// <summary>
		/// The query is lazy, so each enumeration re-reads PlayerHandStateInfos and reflects any
		/// later changes to it.
		/// </summary>
		public IEnumerable<PMPlayerHandStateInfo> PlayerHandStateInfosNotEmpty
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.PlayerHandStateInfos.Where(x => !x.IsEmpty);
			}
		}

		[ProtoMember(8)]
		public GameResultInfo StGameResultInfo { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(9)]
		[JsonIgnore]
		public Int32 BStateChange { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(10)]
		[JsonIgnore]
		public Int32 BAllAllin { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(11)]
		public Int64 GameNumber { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		public Int64 FullGameNumber
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Multiplying TableId by 10000 packs table and hand into one number. For example,
				// TableId 123 and GameNumber 45 give 1230045, or 1230046 while the state is
				// GameStart.
				return this.TableInfo.TableId * 10000L + this.GameNumber + (HandState == HandStates.ROOM_GAME_STATE_GameStart ? 1 : 0);
			} 
		}

		[ProtoMember(12)]
		[JsonIgnore]
		public Int64 LEffectiveRaise { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(13)]
		[JsonIgnore]
		public INSURANCE_STATUS EInsuranceStatus { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(14)]
		[JsonIgnore]
		public InsuranceInfo VInsuranceInfos { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(15)]
		public PotInfo[] VPotInfos { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(16)]
		[JsonIgnore]
		public Int64[] VKickUserIDs { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		public Street? Street
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return HandState.ToStreet();
			}
		}

		public String Board
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// With no board card ids this returns null rather than an empty string.
				if (BoardCardsIds == null)
				{
					return null;
				}
				return CardsHelper.ParseCards(this.BoardCardsIds);
			}
		}

		public bool HasStraddle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// A straddle is reported only when the table allows one and at least four
				// non-empty seats are present.
				if (this.TableInfo.Straddle > 0)
				{
					Int32 playersNmb = this.PlayerHandStateInfosNotEmpty.Count(x => !x.IsEmpty);
					if (playersNmb >= 4)
					{
						return true;
					}
				}
				return false;
			}
		}

		public Int32 DealerIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The index counts only non-empty players, matching the list ToStartHandLive
				// numbers seats from. It throws when no player is flagged as dealer.
				List<PMPlayerHandStateInfo> vPlayers = this.PlayerHandStateInfosNotEmpty.ToList();
				for (Int32 i = 0; i < vPlayers.Count; i++)
				{
					if (vPlayers[i].IsDealer)
					{
						return i;
					}
				}
				throw new InvalidOperationException("No dealer was found");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PMPlayerHandStateInfo FindHero(Int64 heroUuid)
		{
			return this.PlayerHandStateInfosNotEmpty.FirstOrDefault(x => x.IsHero(heroUuid));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PMPlayerHandStateInfo FindPlayer(String nickname)
		{
			return this.PlayerHandStateInfosNotEmpty.FirstOrDefault(x => x.Nickname == nickname);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StartHandLive ToStartHandLive(Int64 heroUuid)
		{
			// Date is the local time at conversion, not when the hand began. The straddle amount
			// is always twice the big blind, whatever value TableInfo.Straddle holds.
			var startHandLive = new StartHandLive
			{
				RoomId = 49,
				Ante = this.TableInfo.Ante,
				BBAmount = this.TableInfo.BigBlind,
				SBAmount = this.TableInfo.SmallBlind,
				Currency = Currency.USD,
				Date = DateTime.Now,
				GameNumber = this.FullGameNumber,
				IsOmaha = this.TableInfo.GameType.IsOmaha(),
				IsTourney = this.TableInfo.GameType.IsTourney(),
				TableSize = TableInfo.TableSize,
				TableName = this.TableInfo.TableId.ToString(),
				Straddle = this.HasStraddle ? this.TableInfo.BigBlind * 2 : 0
			};
			

			List<PMPlayerHandStateInfo> vPlayers = this.PlayerHandStateInfosNotEmpty.ToList();

			// The shift rotates the non-empty players so the hero lands at the fixed seat from
			// GetHerosSeatNmb; the table's own shift is then added. For example, on 6-max with the
			// hero at list index 1, the shift is 4 - 2 = 2, plus 3, giving 5. Without a hero the
			// shift is just 3.
			Int32 shiftIndex = 0;
			PMPlayerHandStateInfo hero = this.FindHero(heroUuid);
			if (hero != null)
			{
				Int32 idxPlayer = vPlayers.IndexOf(hero);
				
				Int32 seatNmb = GetHerosSeatNmb(this.TableInfo.TableSize);
				Int32 playerSeatNmb = idxPlayer + 1;
				shiftIndex = seatNmb - playerSeatNmb;
			}
			shiftIndex += GetPokerMasterSeatNmbShift(this.TableInfo.TableSize);

			for (Int32 i = 0; i < vPlayers.Count; i++)
			{
				PMPlayerHandStateInfo player = vPlayers[i];
				if (player.IsEmpty)
				{
					continue;
				}

				// The shifted number wraps past TableSize. With shift 5 on 6-max, index 0 gets 0 +
				// 1 + 5 = 6, and index 1 gets 7, which wraps to 1.
				Int32 seat = i + 1 + shiftIndex;
				if (seat > this.TableInfo.TableSize)
				{
					seat = seat - this.TableInfo.TableSize;
				}
				else if (seat < 0)
				{
					seat = this.TableInfo.TableSize - seat;
				}

				// Players with a zero Uuid are left out of Seats, but the seat number they would
				// have taken is still skipped.
				if (player.UserInfo.Uuid == 0L)
				{
					continue;
				}

				startHandLive.Seats.Add(player.ToPlayerSeatInfoLive(seat, heroUuid));
			}
			return startHandLive;
		}

		/// <summary>
		/// This is the fixed seat offset added for each supported table size. Any other size
		/// throws, which makes ToStartHandLive throw as well.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Int32 GetPokerMasterSeatNmbShift(Int32 tableSize)
		{
			switch (tableSize)
			{
				case 2: return 1;
				case 6: return 3;
				case 7: return 3;
				case 8: return 4;
				case 9: return 4;
				default: throw new InvalidOperationException("Invalid table size = " + tableSize);
			}
		}

		/// <summary>
		/// This is the 1-based seat the hero is rotated to for each supported size. It covers the
		/// same sizes as the shift table and throws for all others.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Int32 GetHerosSeatNmb(Int32 tableSize)
		{
			switch (tableSize)
			{
				case 2: return 2;
				case 6: return 4;
				case 7: return 4;
				case 8: return 5;
				case 9: return 5;
				default: throw new InvalidOperationException("Invalid table size = " + tableSize);

			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override String ToString()
		{
			// Shows only the hand state, so two hands in the same state print identically.
			return this.HandState.ToString();
		}
	}


	[ProtoContract]
	public class InsuranceInfo
	{
		[ProtoMember(1)]
		public InsuranceUserInfo[] VInsuranceUserInfos { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(2)]
		public Int32 IFirstInsurance { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(3)]
		public Int64[] VNoOutsUuids { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
	}
}

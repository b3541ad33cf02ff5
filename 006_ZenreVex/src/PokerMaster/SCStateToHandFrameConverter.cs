/*
 * Turns the stream of game-room state packets for one poker hand into a list of HandFrame
 * snapshots. The constructor builds a preflop frame from the first packet. Each later packet
 * passes through HandleStateChange, which first refreshes straddle, dealer, blind and hero data on
 * that initial frame and records the packet. It then either returns the initial frame or appends a
 * new frame built from a clone of the previous street frame. The recorded packets and the
 * joined-nickname list also drive IsAnyPayerJoined, which reports seats that are missing from the
 * initial frame.
 */
using Common;
using CalsaLia.PokerMasterCore.Packets;
using ZenreVex.Live;
using ZenreVex.Poker;
using JalriVo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.PokerMaster
{
	public class SCStateToHandFrameConverter
	{
		/// <summary>
		/// Every later frame reuses this frame's HandInfo object, so straddle and hero changes made
		/// here show in all frames.
		/// </summary>
		private readonly HandFrame initialFrame;

		/// <summary>
		/// Nicknames that IsAnyPayerJoined has accepted once, so it does not report them again.
		/// </summary>
		private List<string> joinedPlayers;

		/// <summary>
		/// Starts with the initial frame; only non-initial packets append to it.
		/// </summary>
		private readonly List<HandFrame> frames;

		/// <summary>
		/// Packets recorded by HandleStateChange, in arrival order.
		/// </summary>
		private List<SCGameRoomStateChange> states;

		/// <summary>
		/// The initial frame holds the hand info and a preflop frame for every seated player of the
		/// first state; dealer, blinds, straddle and hero are filled in as states arrive. It is the
		/// first of the frames, so the first later state clones its street frame.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public SCStateToHandFrameConverter(SCGameRoomStateChange scState)
		{
			this.initialFrame = new HandFrame
			{
				HandInfo = scState.ExtractHandInfo(),
				StreetFrame = new StreetFrame
				{
					Street = Streets.Preflop,
					PlayerFramesSet = new PlayerFramesSet
					{
						PlayerFrames = scState.HandStateInfo.PlayerHandStateInfosNotEmpty.Select(x => x.ExtractPlayerFrame(scState)).ToList()
					}
				}
			};
			this.frames = new List<HandFrame> { this.initialFrame };
			this.joinedPlayers = new List<string>();
			this.states = new List<SCGameRoomStateChange>();
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public bool IsSameHand(SCGameRoomStateChange scState)
		{
			// Only the game number is compared.
			return (scState.GameNumber == this.initialFrame.HandInfo.GameNumber);
		}

		public HandFrame LastFrame
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get
			{
				if (this.frames.Count <= 0)
				{
					return null;
				}
				// Until a packet frame is appended, this is the initial frame.
				return this.frames[this.frames.Count - 1];
			}
		}

		/// <summary>
		/// Dealer, blind and straddle flags are only ever set here, never cleared, so a seat marked
		/// by an earlier packet stays marked. UpdatePositions' result is discarded.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void UpdateInitialFrame(SCGameRoomStateChange scState)
		{
			this.UpdateStraddle(scState);
			this.UpdatePositions(scState);
			this.UpdateHero(scState);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public HandFrame HandleStateChange(SCGameRoomStateChange scState)
		{
			HandStateInfo handStateInfo = scState.HandStateInfo;
			// Runs before the packet is recorded, so the showdown and result checks in
			// UpdateStraddle and UpdateHero see only earlier packets.
			this.UpdateInitialFrame(scState);
			this.states.Add(scState);

			if (CalsaLia.PokerMasterCore.Packets.GameRoomGameStatesExtension.IsInitialState(scState.HandStateInfo.HandState))
			{
				// No frame is appended for initial states; the same initial frame may be returned
				// many times once it is ready.
				if (!this.IsInitialFrameReady())
				{
					return null;
				}
				return this.initialFrame;
			}

			HandFrame handFrame = new HandFrame();
			handFrame.HandInfo = this.initialFrame.HandInfo;
			// Edits below go to a clone, so the previous frame's street frame is not touched.
			handFrame.StreetFrame = this.LastFrame.StreetFrame.Clone();
			handFrame.IsCompleted = (scState.HandStateInfo.HandState == HandStates.PMHandCompleted || scState.HandStateInfo.HandState == HandStates.PMPotResult);

			Street? street = handStateInfo.Street;
			if (!street.HasValue)
			{
				// A packet without a street keeps the previous frame's street.
				street = new Street?(handFrame.StreetFrame.Street.ToStreet());
			}

			if (street.HasValue)
			{
				handFrame.StreetFrame.Street = street.Value.ToStreets();
				handFrame.StreetFrame.Board = handStateInfo.Board;

				// Iterates a copy because RemovePlayer may change the player collection.
				foreach (PlayerFrame playerFrame in handFrame.EnumeratePlayersAfterDealer.ToList<PlayerFrame>())
				{
					PMPlayerHandStateInfo playerState = handStateInfo.FindPlayer(playerFrame.Player.Nickname);
					if (playerState == null)
					{
						// A player missing from the packet whose stack is still above initial
						// stack minus ante is dropped. With an initial stack of 100 and an ante of
						// 1, a stack of 100 is removed, while 99 falls through and is marked
						// folded.
						if (global::Common.DoubleExtensions.IsLess(playerFrame.Player.InitialStacksize - handFrame.HandInfo.Ante, playerFrame.Stacksize, 1E-05))
						{
							handFrame.RemovePlayer(playerFrame.Player);
							continue;
						}

						ActionTypes? lastActionType = null;
						if (playerFrame.LastAction.IsKnown)
						{
							lastActionType = playerFrame.LastAction.ActionType;
						}
						// A player who had already folded keeps their earlier street action;
						// LastAction becomes Fold either way.
						if (lastActionType != ActionTypes.Fold)
						{
							playerFrame.LastActionOnStreet = new LiveActionType(new ActionTypes?(ActionTypes.Fold));
						}
						playerFrame.LastAction = new LiveActionType(new ActionTypes?(ActionTypes.Fold));
						continue;
					}

					LiveActionType liveActionType = playerState.ExtractLiveActionType();
					// After preflop a Raise is not trusted and is replaced by an action flagged as
					// undefined between bet and raise.
					if (handFrame.StreetFrame.Street != Streets.Preflop && liveActionType.ActionType == ActionTypes.Raise)
					{
						liveActionType = new LiveActionType() { IsUndefinedAmongBetRaise = true };
					}
					playerFrame.LastActionOnStreet = liveActionType;
					playerFrame.Stacksize = playerState.LRemainStacks;
					playerFrame.BetAmount = playerState.BetAmount;
					playerFrame.LastAction = playerFrame.LastActionOnStreet;
				}
			}

			if (handStateInfo.StGameResultInfo != null)
			{
				// Totals per winner nickname across every distinct pot. For example, winning 300
				// in the main pot and 150 in a side pot gives PotWon 450.
				Dictionary<string, double> wonPots = new Dictionary<string, double>();
				List<GamePotResultInfo> list = new List<GamePotResultInfo>();
				GamePotResultInfo[] stGamePotResultInfo = handStateInfo.StGameResultInfo.StGamePotResultInfo;
				for (int i = 0; i < stGamePotResultInfo.Length; i++)
				{
					GamePotResultInfo potResultInfo = stGamePotResultInfo[i];
					// Skips pot results that IsDuplicate matches against one already counted, so a
					// repeated pot is not added twice.
					if (list.Any((GamePotResultInfo x) => x.IsDuplicate(potResultInfo)))
					{
						continue;
					}
					list.Add(potResultInfo);
					for (int j = 0; j < potResultInfo.StUserWiner.Length; j++)
					{
						UserInfo winner = potResultInfo.StUserWiner[j];
						// LUserPots is read at the same index as the winner, so the two arrays are
						// treated as parallel.
						long pot = potResultInfo.LUserPots[j];
						if (pot > 0L)
						{
							PlayerFrame winnerFrame = handFrame.GetPlayerFrame(winner.Nickname);
							global::Common.DictionaryExtensions.AddOrIncrement<string>(wonPots, winnerFrame.Player.Nickname, pot);
						}
					}
				}

				foreach (KeyValuePair<string, double> wonPot in from x in wonPots
					where x.Value > 0.0
					select x)
				{
					handFrame.GetPlayerFrame(wonPot.Key).PotWon = new double?(wonPot.Value);
				}
			}

			foreach (PlayerFrame playerFrame in handFrame.PlayerFrames)
			{
				// Cards are set only when the packet shows them; otherwise the cloned frame's
				// cards stay.
				PMPlayerHandStateInfo playerState = handStateInfo.FindPlayer(playerFrame.Player.Nickname);
				if (playerState == null || string.IsNullOrWhiteSpace(playerState.PoketCards))
				{
					continue;
				}
				playerFrame.PocketCards = ZenreVex.Common.StringExtensions.TryParsePocketCards(playerState.PoketCards);
			}

			// Appended so the next packet clones this frame's street frame.
			this.frames.Add(handFrame);
			return handFrame;
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void UpdateHero(SCGameRoomStateChange scState)
		{
			// Clears the hero only when this packet has no hero for its Uuid, the hand had one,
			// and no earlier packet reached PMGameResult or PMShowdown. Nothing here sets the hero
			// back afterwards.
			if (scState.HandStateInfo.FindHero(scState.Uuid) != null)
			{
				return;
			}
			if (!this.initialFrame.HandInfo.HasHero)
			{
				return;
			}
			if (this.states.Any((SCGameRoomStateChange x) => x.HandStateInfo.HandState == HandStates.PMGameResult || x.HandStateInfo.HandState == HandStates.PMShowdown))
			{
				return;
			}
			this.initialFrame.HandInfo.HasHero = false;
			this.initialFrame.HandInfo.Heroname = null;
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void UpdateStraddle(SCGameRoomStateChange scState)
		{
			bool hasStraddle = scState.HandStateInfo.HasStraddle;
			// Acts only when the packet's straddle flag disagrees with HandInfo and no earlier
			// packet reached PMGameResult or PMShowdown. It then sets the straddle amount to 0 or
			// to the table's straddle.
			if (hasStraddle == this.initialFrame.HandInfo.HasStraddle || this.states.Any((SCGameRoomStateChange x) => x.HandStateInfo.HandState == HandStates.PMGameResult || x.HandStateInfo.HandState == HandStates.PMShowdown))
			{
				return;
			}
			if (this.initialFrame.HandInfo.HasStraddle && !hasStraddle)
			{
				this.initialFrame.HandInfo.Straddle = 0.0;
				return;
			}
			if (!this.initialFrame.HandInfo.HasStraddle && hasStraddle)
			{
				this.initialFrame.HandInfo.Straddle = scState.HandStateInfo.TableInfo.Straddle;
			}
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private bool UpdatePositions(SCGameRoomStateChange scState)
		{
			// True only if the dealer, both blinds and, when the packet has a straddle, the
			// straddle seat were all found in this packet.
			bool allFound = true;

			PMPlayerHandStateInfo dealer = scState.HandStateInfo.PlayerHandStateInfos.FirstOrDefault((PMPlayerHandStateInfo x) => x.IsDealer);
			if (dealer == null)
			{
				allFound = false;
			}
			else
			{
				this.initialFrame.GetPlayerFrame(dealer.Nickname).Player.IsDealer = true;
			}

			PMPlayerHandStateInfo bigBlind = scState.FindBigBlindPlayer();
			if (bigBlind != null)
			{
				this.initialFrame.GetPlayerFrame(bigBlind.Nickname).Player.PostedBigBlind = true;
			}
			else
			{
				allFound = false;
			}

			PMPlayerHandStateInfo smallBlind = scState.FindSmallBlindPlayer();
			if (smallBlind != null)
			{
				this.initialFrame.GetPlayerFrame(smallBlind.Nickname).Player.PostedSmallBlind = true;
			}
			else
			{
				allFound = false;
			}

			if (!scState.HandStateInfo.HasStraddle)
			{
				return allFound;
			}

			PMPlayerHandStateInfo straddle = scState.FindStraddlePlayer();
			if (straddle != null)
			{
				this.initialFrame.GetPlayerFrame(straddle.Nickname).Player.PostedStraddle = true;
			}
			else
			{
				allFound = false;
			}
			return allFound;
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private bool IsInitialFrameReady()
		{
			// The frame is ready only when a dealer, both blinds, the straddle if any, the player
			// set and, with an ante, every player's ante are known.
			if (this.initialFrame.Dealer == null || !this.initialFrame.PlayerFrames.Any((PlayerFrame x) => x.Player.PostedBigBlind))
			{
				return false;
			}
			if (!this.initialFrame.PlayerFrames.Any((PlayerFrame x) => x.Player.PostedSmallBlind))
			{
				return false;
			}
			if (this.initialFrame.HandInfo.HasStraddle && !this.initialFrame.PlayerFrames.Any((PlayerFrame x) => x.Player.PostedStraddle))
			{
				return false;
			}
			if (this.initialFrame.StreetFrame?.PlayerFramesSet == null)
			{
				return false;
			}
			if (!this.initialFrame.HandInfo.HasAnte)
			{
				return true;
			}
			return this.initialFrame.PlayerFrames.All(new Func<PlayerFrame, bool>(this.HasPostedAnte));
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public bool IsAnyPayerJoined(SCGameRoomStateChange scState)
		{
			// Candidates are occupied seats in this packet whose nickname is not in the initial
			// frame.
			List<PMPlayerHandStateInfo> list = scState.HandStateInfo.PlayerHandStateInfosNotEmpty.Where(new Func<PMPlayerHandStateInfo, bool>(this.IsNotInFrame)).ToList<PMPlayerHandStateInfo>();
			if (list.Count == 0)
			{
				return false;
			}

			foreach (PMPlayerHandStateInfo pmPlayerHandStateInfo in list.ToList<PMPlayerHandStateInfo>())
			{
				if (this.joinedPlayers.Contains(pmPlayerHandStateInfo.Nickname))
				{
					list.Remove(pmPlayerHandStateInfo);
					continue;
				}

				SCGameRoomStateChange lastState = this.states.LastOrDefault<SCGameRoomStateChange>();
				if (lastState == null)
				{
					// Before any packet is recorded, the first new candidate counts as joined.
					return true;
				}

				// The index is taken from the full seat list, empty seats included, so the same
				// seat is looked up in the previous packet.
				int index = scState.HandStateInfo.PlayerHandStateInfos.IndexOf(pmPlayerHandStateInfo);
				PMPlayerHandStateInfo previousInfo = lastState.HandStateInfo.PlayerHandStateInfos.ElementAt(index);
				if (previousInfo == null)
				{
					return true;
				}

				// A candidate stays in the list, and so makes the result true, when its seat had
				// no action and nobody in the last packet acted. Every recorded packet must also
				// be in a state that precedes any investment. Otherwise it is stored in
				// joinedPlayers and not reported.
				if (!previousInfo.LastAction.HasValue
					&& !lastState.HandStateInfo.PlayerHandStateInfosNotEmpty.Any((PMPlayerHandStateInfo x) => x.LastAction.HasValue)
					&& !this.states.Any((SCGameRoomStateChange x) => !CalsaLia.PokerMasterCore.Packets.GameRoomGameStatesExtension.PreceedsAnyInvestments(x.HandStateInfo.HandState)))
				{
					continue;
				}

				list.Remove(pmPlayerHandStateInfo);
				this.joinedPlayers.Add(pmPlayerHandStateInfo.Nickname);
			}
			return list.Count > 0;
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private bool HasPostedAnte(PlayerFrame x)
		{
			// True when the stack is at most initial stack minus ante, within 1e-5. With an
			// initial stack of 100 and an ante of 1, a stack of 99 passes and 100 fails.
			return global::Common.DoubleExtensions.IsLessOrEqual(x.Stacksize, x.Player.InitialStacksize - this.initialFrame.HandInfo.Ante, 1E-05);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private bool IsNotInFrame(PMPlayerHandStateInfo x)
		{
			// Matches by nickname with ordinal string equality.
			return !this.initialFrame.PlayerFrames.Any((PlayerFrame y) => y.Player.Nickname == x.Nickname);
		}
	}
}

/*
 * Turns an ordered stream of room state-change packets into live hand records, kept per game
 * number and uuid. HandleSCState stores each packet. When the game number seen for a table and
 * uuid changes, it first yields the earlier live hand marked completed. It then converts the
 * packet through a per-game converter, merges the frame into a per-game HandStateLive and yields
 * the updated hand. Finished games are purged from the caches, and one lock guards all four
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using CalsaLia.PokerMasterCore.Packets;
using ZenreVex.Common;
using ZenreVex.Live;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.PokerMaster
{
	public class PokerMasterGameFlowManager
	{
		private readonly Dictionary<BaseKeyWithGameNumber, SCStateToHandFrameConverter> scConverters = new Dictionary<BaseKeyWithGameNumber, SCStateToHandFrameConverter>();
		private readonly Dictionary<BaseKeyWithGameNumber, HandStateLive> state = new Dictionary<BaseKeyWithGameNumber, HandStateLive>();
		/// <summary>
		/// Raw packets are kept per game and uuid so callers can read them back through
		/// GetProcessedMessages.
		/// </summary>
		private readonly Dictionary<BaseKeyWithGameNumber, List<SCGameRoomStateChange>> scRecieved = new Dictionary<BaseKeyWithGameNumber, List<SCGameRoomStateChange>>();
		/// <summary>
		/// Holds the last game key seen for each table and uuid; a different game number on the
		/// same table means the earlier hand has ended.
		/// </summary>
		private readonly Dictionary<OnlyTableAndWaitingState, BaseKeyWithGameNumber> key2GameNumber = new Dictionary<OnlyTableAndWaitingState, BaseKeyWithGameNumber>();
		private readonly object lockObject = new object();

		/// <summary>
		/// Handles sc state message. For correct work messages should be received in the correct order.
		/// </summary>
		/// <param name="scState">State of the sc.</param>
		public IEnumerable<HandleSCStateResult> HandleSCState(SCGameRoomStateChange scState)
		{
			// Because this is an iterator, nothing here runs until the result is enumerated. The
			// lock stays held across each yield until enumeration moves on or is disposed.
			lock(lockObject)
			{
				scRecieved.AddOrAddToList(BaseKeyWithGameNumber.FromSCGameRoomStateChange(scState), scState);
				var lastKey = key2GameNumber.GetValue(OnlyTableAndWaitingState.FromSCGameRoomStateChange(scState));
				// A default key means no earlier game was recorded for this table and uuid, so
				// there is nothing to close.
				if (!lastKey.Equals(default(BaseKeyWithGameNumber)) && lastKey.GameNumber != scState.GameNumber)
				{
					var stateKey = lastKey;
					var hs = state.GetValue(stateKey);
					if (hs != null)
					{
						// The earlier hand is flagged and yielded before the new packet is
						// processed, so callers see it first. Its entry is left in state.
						hs.IsHandCompleted = true;
						yield return new HandleSCStateResult
						{
							Hand = Hand.FromHandStateLive(hs),
							IsHandCompleted = hs.IsHandCompleted,
							HandState = hs
						};
					}
				}

				// This is updated only after the comparison above, so the next packet is compared
				// against this game.
				key2GameNumber.AddOrSet(OnlyTableAndWaitingState.FromSCGameRoomStateChange(scState), BaseKeyWithGameNumber.FromSCGameRoomStateChange(scState));

				var handFrame = GetConverter(scState).HandleStateChange(scState);

				if (handFrame == null)
				{
					yield break;
				}

				// LostBet and AllInPayCompleted both mark this frame as the hand's last.
				if (scState.HandStateInfo.HandState == HandStates.LostBet || scState.HandStateInfo.HandState == HandStates.AllInPayCompleted)
				{
					handFrame.IsCompleted = true;
				}

				var lastHandState = GetLiveHand(handFrame, scState.Uuid);

				if (lastHandState == null)
				{
					yield break;
				}
				PokerMasterHandFrameActionHelper.FillActionTypes(handFrame, lastHandState);
				lastHandState.HandleHandFrame(handFrame);

				if (handFrame.IsCompleted || lastHandState.IsHandCompleted)
				{
					// This clears entries for this game number under every uuid. key2GameNumber is
					// left as it is.
					RemoveFromCache(handFrame.HandInfo.GameNumber);
				}

				yield return new HandleSCStateResult
				{
					Hand = Hand.FromHandStateLive(lastHandState),
					IsHandCompleted = lastHandState.IsHandCompleted,
					HandState = lastHandState
				};
			}
		}

		private SCStateToHandFrameConverter GetConverter(SCGameRoomStateChange scState)
		{
			lock (lockObject)
			{
				var key = BaseKeyWithGameNumber.FromSCGameRoomStateChange(scState);
				if (!scConverters.TryGetValue(key, out var converter))
				{
					scConverters.Add(key, converter = new SCStateToHandFrameConverter(scState));
				}
				else if (converter.IsAnyPayerJoined(scState))
				{
					scConverters[key] = converter = new SCStateToHandFrameConverter(scState);
				}

				return converter;
			}
		}

		private HandStateLive GetLiveHand(HandFrame hf, long uuid)
		{
			lock (lockObject)
			{
				// The key pairs the frame's game number with the packet uuid, matching the key
				// used for the other per-game caches.
				var key = new BaseKeyWithGameNumber { GameNumber = hf.HandInfo.GameNumber };
				key.Uuid = uuid;
				if (!state.TryGetValue(key, out var liveHand))
				{
					state.Add(key, liveHand = HandStateLive.FromInitialHandFrame(hf, LogSessions.PokerMaster));
				}
				else if(liveHand.IsAnyPlayerJoined(hf))
				{
					state[key] = liveHand = HandStateLive.FromInitialHandFrame(hf, LogSessions.PokerMaster);
				}

				return liveHand;
			}
		}

		/// <summary>
		/// Gets the processed messages at the moment.
		/// </summary>
		/// <param name="scState">State of the sc.</param>
		public List<SCGameRoomStateChange> GetProcessedMessages(SCGameRoomStateChange scState)
		{
			lock (lockObject)
			{
				return scRecieved.GetValue(BaseKeyWithGameNumber.FromSCGameRoomStateChange(scState));
			}
		}

		/// <summary>
		/// Removes the from cache.
		/// </summary>
		/// <param name="gameNumber">The game number.</param>
		public void RemoveFromCache(long gameNumber)
		{
			lock (lockObject)
			{
				scConverters.RemoveAll(x => x.Key.GameNumber == gameNumber);
				scRecieved.RemoveAll(x => x.Key.GameNumber == gameNumber);
				state.RemoveAll(x => x.Key.GameNumber == gameNumber);
			}
		}
		
		/// <summary>
		/// Dictionary key built from a game number and a uuid; default struct equality compares
		/// both fields.
		/// </summary>
		private struct BaseKeyWithGameNumber
		{
			public long GameNumber;
			public long Uuid;

			public static BaseKeyWithGameNumber FromSCGameRoomStateChange(SCGameRoomStateChange state)
			{
				return new BaseKeyWithGameNumber
				{
					GameNumber = state.GameNumber,
					Uuid = state.Uuid
				};
			}
		}

		/// <summary>
		/// Table and uuid key that ignores the game number, so successive games on one table map to
		/// the same entry.
		/// </summary>
		private struct OnlyTableAndWaitingState
		{
			public long TableId;
			public long Uuid;

			public static OnlyTableAndWaitingState FromSCGameRoomStateChange(SCGameRoomStateChange a)
			{
				return new OnlyTableAndWaitingState
				{
					TableId = a.HandStateInfo.TableInfo.TableId,
					Uuid = a.Uuid
				};
			}
		}

		/// <summary>
		/// HandState is the cached live object, so later packets for the same game keep mutating
		/// it.
		/// </summary>
		public class HandleSCStateResult
		{
			public Hand Hand;
			public HandStateLive HandState;
			public bool IsHandCompleted;
		}
	}
}

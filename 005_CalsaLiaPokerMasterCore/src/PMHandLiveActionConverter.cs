using System;
using System.Collections.Generic;
using System.Linq;
using JalriVo.Utils;
using JalriVo.LiveActions;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;

namespace CalsaLia.PokerMasterCore
{
	public partial class PMHandLiveActionConverter : IHandLiveActionConveter<SCGameRoomStateChange>
	{
		private readonly PokerMasterSessionService sessionService;

		private JalriVo.LiveDynamicHandState instance;

		public bool _gameStateResultHandled = false;

		public long Uuid = 0;

		private readonly List<SCGameRoomStateChange> _processedGameStateModels = new List<SCGameRoomStateChange>();

		private readonly object _syncRoot = new object();

		public JalriVo.StartHandLive InitialState
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return instance?.InitialState;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Verify(SCGameRoomStateChange stateChange)
		{
			if (stateChange.Uuid != Uuid)
			{
				throw new InvalidOperationException(
					$"Uuid of received stateChanged \"{stateChange.Uuid}\" is not equal to initial Uuid = {Uuid}");
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static List<JalriVo.ILiveAction> Convert(
			List<SCGameRoomStateChange> stateChanges, PokerMasterSessionService sessionService)
		{
			var converter = new PMHandLiveActionConverter(sessionService);

			var liveActions = new List<JalriVo.ILiveAction>();

			foreach (var stateChange in stateChanges)
			{
				liveActions.AddRange(converter.HandleStateChange(stateChange));
			}

			return liveActions;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void FixWeirdMessage(SCGameRoomStateChange message)
		{
			message.HandStateInfo.PlayerHandStateInfos.RemoveAll(playerState =>
			{
				if (playerState.UserInfo.Uuid == 0)
				{
					var currentPlayerState = playerState;

					return !message.HandStateInfo.PlayerHandStateInfos
						   .Any(x => x != currentPlayerState &&
								     x.UserInfo.SShowID == currentPlayerState.UserInfo.SShowID &&
								     x.UserInfo.Uuid != 0);
				}

				return false;
			});
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public IEnumerable<JalriVo.ILiveAction> HandleStateChange(SCGameRoomStateChange stateChange)
		{
			lock (_syncRoot)
			{
				if (Objects.Exist(InitialState))
				{
					var hero = stateChange.HandStateInfo.PlayerHandStateInfos
						.FirstOrDefault(x => x.IsHero(stateChange.Uuid));

					if (hero != null)
					{
						var player = instance.InitialState.FindPlayer(hero.Nickname);
						if (player != null)
						{
							player.IsHero = true;
						}
					}
				}

				switch (stateChange.HandStateInfo.HandState)
				{
					case HandStates.ROOM_GAME_STATE_GameStart:
						yield return HandleGameStart(stateChange);
						break;

					case HandStates.SPECIAL_STATE_SHOW_LINKAGE_LIST:
					case HandStates.SPECIAL_STATE_SHOW_WIN_REGIONS_LIST:
					case HandStates.ROOM_GAME_STATE_GameWait:
						{
#if PMEU                        
							if (!PlayersStacksExists(stateChange, InitialState))
#endif
							{
								foreach (var liveAction in HandleGameWait(stateChange))
								{
									yield return liveAction;
								}
							}
						}

						break;

					case HandStates.ROOM_GAME_STATE_BEGIN_ANTE:
						{
							if (Uuid == 0)
							{
								Uuid = stateChange.Uuid;
							}

							foreach (var liveAction in HandleAnte(stateChange))
							{
								yield return liveAction;
							}
						}

						break;

					case HandStates.ROOM_GAME_STATE_Play:
#if PMEU                    
						if (InitialState != null)
#endif
						{
							if (!InitialState.IsDealerAndBlindsDetermined
							 && PlayersStacksExists(stateChange, InitialState))
							{
								yield return InitialState;
							}
						}

						break;

					case HandStates.ROOM_GAME_STATE_PreFlop:
					case HandStates.ROOM_GAME_STATE_Flop:
					case HandStates.ROOM_GAME_STATE_Turn:
					case HandStates.ROOM_GAME_STATE_River:
						foreach (var liveAction in HandleStreetState(stateChange))
						{
							yield return liveAction;
						}

						break;

					case HandStates.ROOM_GAME_STATE_Result:
						foreach (var liveAction in HandleResult(stateChange.HandStateInfo))
						{
							yield return liveAction;
						}

						break;

					case HandStates.ROOM_GAME_STATE_SHOWCARD:
						foreach (var liveAction in HandleShownCards(stateChange.HandStateInfo))
						{
							yield return liveAction;
						}

						break;

					case HandStates.NOTIFY_BROADCAST_10S_CHECK_SIT_OUT:
					case HandStates.ROOM_GAME_STATE_5S_WAITING:
					case HandStates.ROOM_GAME_STATE_MoveHandCards:
						break;

				}

				_processedGameStateModels.Add(stateChange);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public List<SCGameRoomStateChange> GetProcessedMessages()
		{
			return _processedGameStateModels;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public JalriVo.StartHandLive HandleGameStart(SCGameRoomStateChange stateChange)
		{
			if (stateChange == null)
			{
				throw new ArgumentNullException(nameof(stateChange));
			}

			if (stateChange.HandStateInfo.HandState != HandStates.ROOM_GAME_STATE_GameStart)
			{
				throw new InvalidOperationException($"HandGameStart can't handle {stateChange.HandStateInfo.HandState}");
			}

			if (InitialState != null)
			{
				throw new InvalidOperationException("Initial hand state has been already handled.");
			}

			if (Uuid == 0)
			{
				Uuid = stateChange.Uuid;
			}

			instance =
				new JalriVo.LiveDynamicHandState(
					stateChange.HandStateInfo.ToStartHandLive(stateChange.Uuid));

			if (sessionService != null)
			{
				var heroname = sessionService.FindHeroname(stateChange.Uuid);
				if (heroname != null)
				{
					var player = instance.InitialState.FindPlayer(heroname);
					if (player != null)
					{
						player.IsHero = true;
					}
				}
			}

			return instance.InitialState;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private IEnumerable<JalriVo.ILiveAction> HandleGameWait(SCGameRoomStateChange stateChange)
		{
			if (stateChange == null)
			{
				throw new ArgumentNullException(nameof(stateChange));
			}

			if (stateChange.HandStateInfo.HandState != HandStates.ROOM_GAME_STATE_GameWait)
			{
				throw new InvalidOperationException(
					$"HandleGameWait can't handle {stateChange.HandStateInfo.HandState}");
			}

			if (Uuid == 0)
			{
				Uuid = stateChange.Uuid;
			}

			UpdateSeats(stateChange);

			if (!InitialState.IsDealerAndBlindsDetermined)
			{
				if (PlayersStacksExists(stateChange, InitialState))
				{
					yield return InitialState;
					yield break;
				}
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public IEnumerable<JalriVo.ILiveAction> HandleAnte(SCGameRoomStateChange stateChange)
		{
			if (stateChange == null)
			{
				throw new ArgumentNullException(nameof(stateChange));
			}

			if (InitialState == null)
			{
				throw new InvalidOperationException("Can't handle GameWaiting until GameStarted was handled.");
			}

			if (!InitialState.IsDealerAndBlindsDetermined
				&& PlayersStacksExists(stateChange, InitialState))
			{
				yield return InitialState;
				yield break;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static bool PlayersStacksExists(SCGameRoomStateChange stateChange, JalriVo.StartHandLive startHand)
		{
			bool result = true;

			var dealerState =
				stateChange.HandStateInfo.PlayerHandStateInfos
					.FirstOrDefault(x => x.IsDealer);

			if (dealerState != null)
			{
				var dealer = startHand.GetPlayer(dealerState.Nickname);
				dealer.IsDealer = true;
			}
			else
			{
				result = false;
			}

			var bigBlind = stateChange.FindBigBlindPlayer();

			if (bigBlind != null)
			{
				startHand.GetPlayer(bigBlind.Nickname).PostedBigBlind = true;
			}
			else
			{
				result = false;
			}

			var smallBlind = stateChange.FindSmallBlindPlayer();

			if (smallBlind != null)
			{
				startHand.GetPlayer(smallBlind.Nickname).PostedSmallBlind = true;
			}
			else
			{
				result = false;
			}

			if (stateChange.HandStateInfo.HasStraddle)
			{
				var straddle = stateChange.FindStraddlePlayer();

				if (straddle != null)
				{
					startHand.GetPlayer(straddle.Nickname).PostedStraddle = true;
				}
				else
				{
					result = false;
				}
			}

			return result;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool DetermineDealerAndBlinds(JalriVo.StartHandLive startHand, HandStateInfo handState)
		{
			bool result = false;

			if (startHand.FindDealer() == null)
			{
				var dealerState = handState.PlayerHandStateInfos
					.FirstOrDefault(x => x.IsDealer);

				if (dealerState != null)
				{
					startHand.GetPlayer(dealerState.Nickname).IsDealer = true;
					result = true;
				}
			}

			if (startHand.FindBigBlind() == null)
			{
				var bigBlind = handState.PlayerHandStateInfos
					.FirstOrDefault(x => x.EGameRoles == UserGameRoles.USER_GAME_ROLE_BIG_BLIND);

				if (bigBlind != null)
				{
					startHand.GetPlayer(bigBlind.Nickname).PostedBigBlind = true;
					result = true;
				}
			}

			if (startHand.FindSmallBlind() == null)
			{
				var smallBlind = handState.PlayerHandStateInfos
					.FirstOrDefault(x => x.EGameRoles == UserGameRoles.USER_GAME_ROLE_SMALL_BLIND);

				if (smallBlind != null)
				{
					startHand.GetPlayer(smallBlind.Nickname).PostedSmallBlind = true;
					result = true;
				}
			}

			if (startHand.HasStraddle &&
				startHand.FindStraddlePoster() == null)
			{
				var straddle = handState.PlayerHandStateInfos
					.FirstOrDefault(x => x.EGameRoles == UserGameRoles.USER_GAME_ROLE_STRADDLE);

				if (straddle != null)
				{
					startHand.GetPlayer(straddle.Nickname).PostedStraddle = true;
				}
				else
				{
					startHand.Straddle = 0;
				}

				result = true;
			}

			return result;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UpdateSeats(SCGameRoomStateChange stateChange)
		{
			if (InitialState == null)
			{
				throw new InvalidOperationException("InitialState can't be null.");
			}

			foreach (var playerState in stateChange.HandStateInfo.PlayerHandStateInfos
				.Where(x => !x.IsEmpty))
			{
				if (InitialState.FindPlayer(playerState.Nickname) != null)
				{
					continue;
				}

				var seat = stateChange.HandStateInfo.ToStartHandLive(stateChange.Uuid)
					.FindPlayer(playerState.Nickname);

				if (seat != null)
				{
					InitialState.Seats.Add(seat);
				}
			}

			var leftPlayers = new List<JalriVo.PlayerSeatInfoLive>();

			foreach (var player in InitialState.Seats)
			{
				if (!stateChange.HandStateInfo.PlayerHandStateInfos
					.Any(x => x.Nickname == player.Nickname && !x.IsEmpty))
				{
					leftPlayers.Add(player);
				}
			}

			foreach (var player in leftPlayers)
			{
				InitialState.Seats.Remove(player);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public IEnumerable<JalriVo.ILiveAction> HandleResult(HandStateInfo handState)
		{
			if (handState.HandState == HandStates.ROOM_GAME_STATE_Result)
			{
				var summary = new JalriVo.SummaryLive();

				var potResults = handState.StGameResultInfo.StGamePotResultInfo;

				for (int i = 0; i < potResults.Length; i++)
				{
					var potResult = potResults[i];

					for (int j = 0; j < potResult.StUserWiner.Length; j++)
					{
						var winner = potResult.StUserWiner[j];

						var win = potResult.LUserPots[j];

						if (win > 0)
						{
							summary.AddPotWon(instance.GetSeatNmb(winner.Nickname), win);
						}
					}
				}

				foreach (var player in handState.PlayerHandStateInfos
					.Where(x => x.HasKnownCards))
				{
					summary.AddPocketCards(instance.GetSeatNmb(player.Nickname), player.PoketCards);
				}

				_gameStateResultHandled = true;
				yield return summary;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public IEnumerable<JalriVo.ILiveAction> HandleShownCards(HandStateInfo handState)
		{
			if (handState.HandState == HandStates.ROOM_GAME_STATE_SHOWCARD)
			{
				if (!_gameStateResultHandled)
				{
					var results = handState.StGameResultInfo;
					if (results?.StGamePotResultInfo?.Length > 0)
					{
						var summary = new JalriVo.SummaryLive();

						var potResults = handState.StGameResultInfo?.StGamePotResultInfo;

						for (int i = 0; i < potResults.Length; i++)
						{
							var potResult = potResults[i];

							for (int j = 0; j < potResult.StUserWiner.Length; j++)
							{
								var winner = potResult.StUserWiner[j];

								var win = potResult.LUserPots[j];

								if (win > 0)
								{
									summary.AddPotWon(instance.GetSeatNmb(winner.Nickname), win);
								}
							}
						}

						if (handState.PlayerHandStateInfos?.Count > 0)
						{
							foreach (var player in handState.PlayerHandStateInfos
								.Where(x => x.HasKnownCards))
							{
								summary.AddPocketCards(instance.GetSeatNmb(player.Nickname), player.PoketCards);
							}
						}

						yield return summary;
					}
				}

				foreach (var player in handState.PlayerHandStateInfos
					.Where(x => x.HasKnownCards))
				{
					yield return new JalriVo.ShowedCardsLive()
					{
						SeatNmb = instance.GetSeatNmb(player.Nickname),
						PoketCards = player.PoketCards,
					};
				}

				yield return new JalriVo.HandEndLive();
			}
		}
	}
}

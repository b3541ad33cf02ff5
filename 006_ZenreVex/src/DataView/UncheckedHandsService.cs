/*
 * Tracks, per nickname and room, the hands a player appeared in that have not yet been marked
 * checked. Hands arrive through the HandAutoImported subscription made in the constructor.
 * OnHandProcessed filters them, and AddUncheckedHand stores each one newest first, skipping game
 * numbers already held. Reads work for one player or for an alias, whose players' hands are merged
 * without duplicates. Marking hands checked clears the lists. Each count change is announced both
 * as a .NET event and through the event aggregator, and all dictionary access goes through one
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Model;
using ZenreVex.Poker;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
	public class UncheckedHandsService : IUncheckedHandsService
	{
		public event Action<UncheckedHandsCountChangedEventArgs> UncheckedHandsCountChanged;
		
		readonly Dictionary<NicknameRoom, List<Hand>> uncheckedHands;
		readonly object syncRoot;
		Repository<PlayerAlias> playerAliases;

		public UncheckedHandsService()
		{
			uncheckedHands = new Dictionary<NicknameRoom, List<Hand>>();
			syncRoot = new object();
			playerAliases = global::Common.Workflow.Get<Repository<PlayerAlias>>();
			global::Common.Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandProcessed);
		}

		public int GetUncheckedHandsCount(NicknameRoom player)
		{
			lock (syncRoot)
			{
				List<Hand> hands = uncheckedHands.GetValue(player);
				if (hands is null) return 0;
				return hands.Count;
			}
		}
		public IEnumerable<Hand> GetUncheckedHands(PlayerAliasKey playerAliasKey)
		{
			if (!playerAliasKey.IsAlias)
			{
				return GetUncheckedHands(playerAliasKey.SinglePlayer);
			}

			return GetUncheckedHands(playerAliasKey.AliasId);
		}
		public int GetUncheckedHandsCount(PlayerAliasKey playerAliasKey)
		{
			if (!playerAliasKey.IsAlias)
			{
				return GetUncheckedHandsCount(playerAliasKey.SinglePlayer);
			}

			return GetUncheckedHandsCount(playerAliasKey.AliasId);
		}
		public int GetUncheckedHandsCount(int aliasId)
		{
			// Counts distinct hands, so one hand held under two of the alias's nicknames counts
			// once: two lists each holding game 5 give 1.
			return GetUncheckedHands(aliasId).Count();
		}
		public IEnumerable<Hand> GetUncheckedHands(int aliasId)
		{
			var alias = aliasId.GetEntity<PlayerAlias>();
			// An unknown alias id yields no hands instead of failing.
			if (alias is null) return Enumerable.Empty<Hand>();
			return alias.Players.SelectMany(x => GetUncheckedHands(x)).Distinct();
		}
		public IEnumerable<Hand> GetUncheckedHands(NicknameRoom player)
		{
			// A copy is taken under the lock, as the import thread adds hands to the live list.
			lock (syncRoot)
			{
				IEnumerable<Hand> res = uncheckedHands.GetValue(player)?.ToList();
				return res ?? Enumerable.Empty<Hand>();
			}
		}
		public void SetAllHandsChecked(PlayerAliasKey player)
		{
			if (player.IsAlias)
			{
				SetAllHandsChecked(player.AliasId);
				return;
			}

			SetAllHandsChecked(player.SinglePlayer);
		}
		public void SetAllHandsChecked(int aliasId)
		{
			PlayerAlias alias = aliasId.GetEntity<PlayerAlias>();
			if (alias != null)
			{
				foreach (var nicknameRoom in alias.Players)
				{
					SetAllHandsChecked(nicknameRoom);
				}
			}

			// Raised with 0 even when the alias id is not found.
			RaiseUncheckedHandsCountChanged(PlayerAliasKey.FromAlias(aliasId), 0);
		}
		public void SetAllHandsChecked(NicknameRoom player)
		{
			lock (syncRoot)
			{
				List<Hand> listOfHands = uncheckedHands.GetValue(player);
				// A player with no list raises no event.
				if (listOfHands is null)
					return;
				listOfHands.Clear();
				RaiseUncheckedHandsCountChanged(PlayerAliasKey.FromSinglePlayer(player), 0);
			}
		}
		void OnHandProcessed(Hand hand)
		{
			// Unless auto import is running, only PokerMaster hands are taken.
			if (!AutoImportWorker.IsStarted && hand.Room != Rooms.PokerMaster)
				return;
			lock (syncRoot)
			{
				if (hand is null || !hand.HasHero)
					return;
				// Hands whose final pot in BB is below the configured minimum are never tracked.
				if (hand.FinalPotSizeInBB < ConfigNotesIcon.I.MinPotSizeToShowInBB)
					return;
				foreach (var playerInHand in hand.Players)
				{
					var nickEntry = new NicknameRoom {Nickname = playerInHand.Nickname, Room = hand.Room};
					// Players with known cards are always added; any other player is added only
					// when DidVpip is true and the showdown-only setting is off.
					if (playerInHand.IsCardsKnown)
					{
						AddUncheckedHand(hand, nickEntry);
						continue;
					}

					if (ConfigNotesIcon.I.ToShowOnlyWithShowdown || !playerInHand.DidVpip)
					{
						continue;
					}

					AddUncheckedHand(hand, nickEntry);
				}
			}
		}
		void AddUncheckedHand(Hand hand, NicknameRoom player)
		{
			lock (syncRoot)
			{
				if (hand is null)
					return;
				if (uncheckedHands.ContainsKey(player) && uncheckedHands[player].Any(x => x.GameNumber == hand.GameNumber || (x.IsDynamic && hand.IsDynamic && hand.GameNumber == x.GameNumber)))
				{
					return;
				}

				// Inserting at index 0 keeps each list newest first.
				uncheckedHands.AddOrInsertToList(player, 0, hand);
				int number = uncheckedHands.GetValue(player).Count;
				RaiseUncheckedHandsCountChanged(new PlayerAliasKey {SinglePlayer = player}, number);
				// Each alias containing this player is recounted. This nested call takes the same
				// lock again, which C# lock allows on the owning thread.
				foreach (var playerAlias in playerAliases.ListObjects)
				{
					if (!playerAlias.Players.Contains(player))
					{
						continue;
					}

					RaiseUncheckedHandsCountChanged(new PlayerAliasKey {AliasId = playerAlias.Id}, GetUncheckedHandsCount(playerAlias.Id));
				}
			}
		}
		/// <summary>
		/// Callers invoke this while holding syncRoot, so subscribers run inside the lock.
		/// </summary>
		void RaiseUncheckedHandsCountChanged(PlayerAliasKey player, int count)
		{
			UncheckedHandsCountChanged?.Invoke(new UncheckedHandsCountChangedEventArgs
			{
				Player = player,
				UncheckedHandsCount = count
			});
			global::Common.Workflow.EventAggregator.GetEvent<global::ZenreVex.DataView.UncheckedHandsCountChanged>().Publish(new UncheckedHandsCountChangedEventArgs
			{
				Player = player,
				UncheckedHandsCount = count
			});
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Hand = ZenreVex.ParseAndProcess.Hand;

namespace ZenreVex.Import
{
	/// <summary>
	/// What a hand adds to each player's statistics: one PlayerCheckData per player with what he
	/// won, and for every filter he has an opportunity of, its CheckFilterData (HandFilterChecker).
	/// The filters are walked down their graph: a filter's case list is checked only when it was a
	/// case, its opportunity list when it was an opportunity.
	/// </summary>
	public class BuildStatsDataHelper
	{
		public BuildStatsHandData GetBuildStatsHandData(Hand hand, List<FilterGroupProxy> filterGroupsToCheck, FiltersGraphNode filtersGraph)
		{
			var checker = new HandFilterChecker(hand, new ActionHitsRanges());
			var data = new BuildStatsHandData();
			foreach (PlayerInHand player in hand.Players)
			{
				var playerData = new PlayerCheckData { Player = player.Nickname.ToNicknameRoom(hand.Room), AmountWon = player.AmountWonInHand };
				data.PlayerDatas.Add(playerData);
				if (filtersGraph == null)
					continue;

				Lazy<List<int>> hitGroups = HitGroups(checker, filterGroupsToCheck, player);
				var toCheck = new Queue<FiltersGraphNode>(filtersGraph.ChildNodes);
				while (toCheck.Count > 0)
				{
					FiltersGraphNode node = toCheck.Dequeue();
					CheckFilterData checkData = checker.Check(node.FilterCheckProxy, player);
					if (!checkData.HitCaseOpp.Opp)
						continue;

					IEnumerable<FiltersGraphNode> children = checkData.HitCaseOpp.Case ? node.ChildNodes : node.ChildNodesOpp;
					foreach (FiltersGraphNode child in children)
						toCheck.Enqueue(child);

					Fill(checkData, filterGroupsToCheck, hitGroups);
					playerData.FilterDatas[node.Filter.Id] = checkData;
				}
			}

			return data;
		}

		/// <summary>
		/// The ids of the groups (postflop and board) the player's hand hits, worked out when a
		/// filter first asks for them.
		/// </summary>
		public static Lazy<List<int>> HitGroups(HandFilterChecker checker, List<FilterGroupProxy> groups, PlayerInHand player)
		{
			return new Lazy<List<int>>(() => groups
				.Where(x => x.FilterCheckProxy.BaseFilter != null && checker.Check(x.FilterCheckProxy, player).HitCaseOpp.Case)
				.Select(x => x.FilterGroup.Id).ToList());
		}

		/// <summary>
		/// The rest of what StatData.Update reads: the actions after the hit one, the profit from
		/// the hit action on and the winnings (in big blinds), the groups the player's hand and the
		/// board hit, the bet sizings and whether it was against the hero.
		/// </summary>
		public static void Fill(CheckFilterData data, List<FilterGroupProxy> groups, Lazy<List<int>> hitGroups)
		{
			Hand hand = data.Hand;
			PlayerInHand player = data.PlayerInHand;
			PlayerInHand hero = hand.HeroPlayerByConfig;
			Filter filter = data.Filter;
			data.FilterShortId = filter.ShortId;
			data.AmountWon = player.AmountWonInHand / hand.BBAmount;

			ActionInHand hit = data.HitedAction;
			if (hit != null)
			{
				List<ActionInHand> after = hand.GetAllActions().SkipWhile(x => x != hit).Skip(1).ToList();
				data.NextHerosAction = after.FirstOrDefault(x => x.Nickname == player.Nickname);
				data.NextVillainsAction = after.FirstOrDefault(x => x.Nickname != player.Nickname && x.Type != ActionTypes.Fold);
				data.ActionProfit = (player.AmountWonInHand + (hit.Nickname == player.Nickname ? hit.InvestmentInHand : 0)) / hand.BBAmount;
				data.BetSizingData = ConfigBetSizing.I.DoNotCalculateBetSizingStats
					? new List<BetSizingCheckData>()
					: filter.GetBetSizingOptions().Select(x => BetSizing(x, hit)).ToList();
				if (hero != null && hero != player && Workflow.IsInitialized<HeroIdProvider>())
				{
					data.IsVsHero = hit.PreviousNonFoldAction?.Nickname == hero.Nickname || (hit.VillainsLeftInHand?.Contains(hero.Nickname) ?? false);
					data.HeroId = Workflow.Get<HeroIdProvider>().GetHeroId(hero.Nickname.ToNicknameRoom(hand.Room));
				}
			}

			if (!data.IsPreflopFilter && player.IsCardsKnown)
			{
				data.HitedGroups = ShortIds(groups, PostflopGroupsIds(filter, hand.IsOmaha).Intersect(hitGroups.Value));
			}

			List<int> boardGroups = filter.GetBoardGroupIds();
			if (boardGroups != null && boardGroups.Count > 0)
				data.HitedBoardGroups = ShortIds(groups, boardGroups.Intersect(hitGroups.Value));
		}

		/// <summary>
		/// The filter's postflop groups (Filter.GetPostflopGroupsIdsHoldem or Omaha): its own, else
		/// the postflop diagram's for its last street of actions, which are read only then.
		/// </summary>
		public static List<int> PostflopGroupsIds(Filter filter, bool isOmaha)
		{
			if (filter.GroupsIds?.Count > 0 || (filter.GetLastActionsStreet() ?? Streets.Preflop) == Streets.Preflop)
				return filter.GroupsIds ?? new List<int>();
			return isOmaha ? filter.GetPostflopGroupsIdsOmaha() : filter.GetPostflopGroupsIdsHoldem();
		}

		private static List<ushort> ShortIds(List<FilterGroupProxy> groups, IEnumerable<int> ids)
		{
			return ids.Select(id => groups.First(x => x.FilterGroup.Id == id).ShortId).ToList();
		}

		/// <summary>
		/// A bet or raise option measures the hit action itself: the player could bet or raise
		/// (within the stack range), and did so sized as it asks. A call or fold option measures
		/// the bet the action faced, which must be sized as it asks, and the action's type.
		/// Amounts are to the pot unless the option says in big blinds, in M or to the previous
		/// action; the stack range is the effective stack to the previous action or to the pot.
		/// </summary>
		private static BetSizingCheckData BetSizing(BetSizingOption option, ActionInHand hit)
		{
			bool aggressive = option.ActionType == ActionTypes.Bet || option.ActionType == ActionTypes.Raise;
			ActionInHand measured = aggressive ? hit : hit.PreviousNonFoldAction;
			bool sized = measured != null
				&& (option.AmountRange == null || option.AmountRange.Contains(option.InBB ? measured.AmountEffInBB
					: option.InM ? measured.AmountEffInM : option.ToPrevAction ? measured.AmountToPrevAction : measured.AmountToPot))
				&& (!option.IsAllin || measured.IsAllin) && (!option.NotAllin || !measured.IsAllin);
			bool stack = option.StacksizeToXRange == null
				|| option.StacksizeToXRange.Contains(option.ToPrevAction ? hit.EffStacksizeToPrevAction : hit.EffStacksizeToPot);
			bool type = option.ActionType == default(ActionTypes) || hit.Type == option.ActionType;
			bool opp = aggressive ? stack : stack && sized;
			return new BetSizingCheckData
			{
				Id = option.IdShort,
				BetSizingOption = option,
				Opp = opp,
				Case = opp && type && (!aggressive || sized)
			};
		}
	}
}

using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
	/// <summary>
	/// The filter engine over one processed hand: how a player of the hand hits a filter.
	/// <para>
	/// The hand must meet the filter's hand options. Each street the filter sets must be reached
	/// and meet its details; one of its action rows must be found in the street's actions in
	/// order. A row's first action may come after any actions of the street; between two actions
	/// of a row only checks, calls and folds may be passed over, since a bet or raise the row does
	/// not name changes the line. Player's actions are the player's, villain's anyone else's, the
	/// same villain wherever the filter gives the same player id, different villains for different
	/// ids.
	/// </para>
	/// <para>
	/// The last action of a row on the filter's last street of actions is the decision: the
	/// player has the opportunity when everything before it is found and, at a later action of
	/// whoever it is for (the player, or a villain), that one can take it (bet when nobody bet,
	/// call or fold facing a bet, raise when a raise is possible) in the situation its parameters
	/// describe (stacks, pot, positions, the stats of the players...). It is a case when it was
	/// taken as the filter asks (its type, amounts, all-in...), and the streets after it meet the
	/// filter. So a subfilter whose rows go on past another's is checked only where the other was
	/// a case (FiltersGraphNode). Streets OR'd (IsStreetsOR) are checked each with the preflop
	/// and count when one hits. The action's case is a hit; with a hand strength the case is also
	/// the hand strength's, and so is the opportunity: of the hits when it asks for the player's
	/// cards (as Filter.IsSubfilter takes it), of the action's opportunities when only the board.
	/// </para>
	/// </summary>
	public class HandFilterChecker
	{
		private readonly Hand hand;
		private readonly ActionHitsRanges actionHitsRanges;
		private readonly Dictionary<Streets, int> playersOnStreet = new Dictionary<Streets, int>();
		private HandStrengthAnalyzer handStrengthAnalyzer;

		public HandFilterChecker(Hand hand, ActionHitsRanges actionHitsRanges)
		{
			this.hand = hand;
			this.actionHitsRanges = actionHitsRanges ?? new ActionHitsRanges();
			int folded = 0;
			foreach (StreetData street in hand.StreetDatas)
			{
				playersOnStreet[street.Street] = hand.Players.Count - folded;
				folded += street.Actions.Count(x => x.Type == ActionTypes.Fold);
			}
		}

		/// <summary>
		/// The hands stored in the database in the order they were imported; those that can't be
		/// read are skipped.
		/// </summary>
		public static IEnumerable<Hand> StoredHands()
		{
			using (var hands = new HandsFromDatabaseEnumerator(() => "SELECT hh_id, room_id, hh FROM handhistory ORDER BY hh_id"))
			{
				while (hands.MoveNext())
					yield return hands.Current;
			}
		}

		public HandStrengthAnalyzer HandStrengthAnalyzer => handStrengthAnalyzer ?? (handStrengthAnalyzer = new HandStrengthAnalyzer(hand));

		/// <summary>
		/// The player's case and opportunity of the filter with the action they rest on (the
		/// case's, else the opportunity's); no opportunity when the hand misses the filter.
		/// </summary>
		public CheckFilterData Check(FilterCheckProxy proxy, PlayerInHand player)
		{
			proxy.Prepare();
			var data = new CheckFilterData
			{
				Filter = proxy.BaseFilter,
				Hand = hand,
				PlayerInHand = player,
				HitCaseOpp = new HitCaseOpp(),
				IsPreflopFilter = proxy.BaseFilter.IsPreflopFilter(),
				LastHerosActionTypeInFilter = proxy.LastPlayersActionType
			};

			if (!HandOptionsHit(proxy.HandOptions, player))
				return data;

			bool opp = false, @case = false;
			ActionInHand oppAction = null, caseAction = null;
			foreach (List<StreetFilterOptions> streets in StreetVariants(proxy))
			{
				var search = new Search(this, player.Nickname, streets);
				search.Walk(0, new Dictionary<int, string>());
				opp |= search.Opp;
				@case |= search.Case;
				oppAction = oppAction ?? search.OppAction;
				caseAction = caseAction ?? search.CaseAction;
			}

			// A case comes only with an opportunity: without one there is nothing for the hand
			// strength to sort.
			if (!opp)
				return data;

			// With the player's cards in it, the hand strength sorts the actions taken (of his
			// cases, those with known cards are its opportunities); a board alone sorts the
			// opportunities.
			bool holeCards = proxy.BaseFilter.DependsOnHoleCardsPs() || HasPreflopRange(proxy);
			CaseOpp handStrength = HandStrengthHit(proxy, player);
			data.HitCaseOpp.Hit = @case;
			data.HitCaseOpp.Case = @case && handStrength.Case;
			data.HitCaseOpp.Opp = (holeCards ? @case : opp) && handStrength.Opp;
			data.HitedAction = caseAction ?? oppAction;
			return data;
		}

		private static IEnumerable<List<StreetFilterOptions>> StreetVariants(FilterCheckProxy proxy)
		{
			List<StreetFilterOptions> postflop = proxy.Streets.Where(x => x.Street != Streets.Preflop).ToList();
			if (!proxy.BaseFilter.IsStreetsOR || postflop.Count < 2)
			{
				yield return proxy.Streets;
				yield break;
			}

			foreach (StreetFilterOptions street in postflop)
				yield return proxy.Streets.Where(x => x.Street == Streets.Preflop || x == street).ToList();
		}

		/// <summary>
		/// The card through HandStrengthAnalyzer, and a preflop range that is not full, which only
		/// known Hold'em cards can meet (their opportunity needs the cards known).
		/// </summary>
		private CaseOpp HandStrengthHit(FilterCheckProxy proxy, PlayerInHand player)
		{
			CaseOpp result = proxy.HandStrength == null
				? new CaseOpp { Case = true, Opp = true }
				: HandStrengthAnalyzer.CheckHandForFilter(proxy.HandStrength, player.Nickname);
			bool[] range = proxy.BaseFilter.HandStregth.PreflopRange;
			if (HasPreflopRange(proxy))
			{
				bool known = player.IsCardsKnown && hand.IsTexasHoldem;
				result.Opp &= known;
				result.Case &= known && player.PreflopCardsNmb >= 0 && player.PreflopCardsNmb < range.Length && range[player.PreflopCardsNmb];
			}

			return result;
		}

		private static bool HasPreflopRange(FilterCheckProxy proxy)
		{
			return proxy.BaseFilter.HandStregth.PreflopRange != null && !proxy.BaseFilter.HandStregth.IsFullPreflopRange;
		}

		private bool HandOptionsHit(HandOptionsParametersOverlayHelper o, PlayerInHand player)
		{
			Positions? heroPosition = hand.HeroPlayerByConfig?.Position;
			return In(o.BigBlindRange, hand.BBAmount) && In(o.BBHiddenRange, hand.BBAmount)
				&& (!hand.IsTourney || In(o.BuyInHiddenRange, hand.TournamentInfo.BuyInWithRake))
				&& In(o.ChipsumRange, hand.Chipsum) && In(o.PlayersInHandRange, hand.Players.Count) && In(o.AnteRange, hand.AnteInBb)
				&& Is(o.IsZoom, hand.IsZoom) && Is(o.IsOmaha, hand.IsOmaha) && Is(o.IsHoldem, hand.IsTexasHoldem)
				&& Is(o.IsFishOnBB, hand.IsFishOnBb) && Is(o.IsFishOnSB, hand.IsFishOnSb) && Is(o.IsFishOnSBorBB, hand.IsFishOnBb || hand.IsFishOnSb)
				&& Is(o.IsRegsOnBlinds, !hand.IsFishOnBb && !hand.IsFishOnSb)
				&& Is(o.IsSomebodyPostedBlindsOutOfQueue, hand.SomebodyPostedBbOutOfQueue || hand.Players.Any(x => x.PostedSmallBlindOutOfQueue))
				&& Is(o.HasStraddle, hand.HasStraddle) && Is(o.HasNoStraddle, !hand.HasStraddle)
				&& Is(o.IsFishOnStraddle, hand.IsFishOnStraddle) && Is(o.IsRegOnStraddle, hand.IsRegOnStraddle) && Is(o.IsHeroOnStraddle, hand.IsHeroOnStraddle)
				&& Is(o.HeroOnBB, heroPosition == Positions.BB) && Is(o.HeroOnSB, heroPosition == Positions.SB)
				&& Is(o.HeroOnSbOrBB, heroPosition == Positions.BB || heroPosition == Positions.SB)
				&& (o.PlayersPosition == null || o.PlayersPosition == Positions.None || o.PlayersPosition.Value.Overlaps(player.Position));
		}

		/// <summary>
		/// The street's actions when the hand reached it and meets its details (players at its
		/// start, the pot at its start in big blinds); null otherwise.
		/// </summary>
		private List<ActionInHand> StreetActions(StreetFilterOptions street)
		{
			StreetData data = hand.GetStreetData(street.Street);
			if (data == null)
				return null;
			StreetDetails details = street.StreetDetails;
			if (details != null && !details.IsDefault()
				&& (!In(details.InitialPlayersCountRange, playersOnStreet[street.Street]) || !In(details.InitialPotRange, data.InitialPotInBB)))
				return null;
			return data.Actions;
		}

		private static bool Is(bool? flag, bool actual) => flag == null || flag.Value == actual;

		private static bool In(Range range, double value) => range == null || range.Contains(value);

		private static bool IsAggressive(ActionInHand action) => action.Type == ActionTypes.Bet || action.Type == ActionTypes.Raise;

		/// <summary>
		/// Whether the player, at this action of his, could take an action of the type.
		/// </summary>
		private static bool CanTake(ActionTypes type, ActionInHand action)
		{
			bool facingBet = action.AmountToCall > 0.000001;
			switch (type)
			{
				case ActionTypes.Fold:
				case ActionTypes.Call:
					return facingBet;
				case ActionTypes.Check:
					return !facingBet;
				case ActionTypes.Bet:
					return !facingBet && action.Street != Streets.Preflop;
				case ActionTypes.Raise:
					return action.IsRaisePossible && (facingBet || action.Street == Streets.Preflop);
				default:
					return action.Type == type;
			}
		}

		private enum ParsPart
		{
			/// <summary> All of them, for an action the hand must show. </summary>
			All,
			/// <summary> What the situation before the action tells, for an opportunity. </summary>
			Situation,
			/// <summary> What the action taken tells, for a case. </summary>
			Action
		}

		private bool ParsHit(ActionInFilter filterAction, ActionInHand action, ParsPart part)
		{
			if (filterAction.Pars.Count == 0)
				return true;
			ActionParametersHelper h = filterAction.OverlapHelper ?? filterAction.PrepareToOverlapCheking().OverlapHelper;
			bool firstNonFold = !action.NotFoldHappedBefore;

			if (part != ParsPart.Action)
			{
				double bb = hand.BBAmount, call = action.AmountToCall, previous = action.PreviousNonFoldAction?.AmountEff ?? 0;
				Range raise = action.PossibleRaiseAmountRange, bet = action.PossibleBetAmountRange;
				if (!(In(h.PotBeforeActionRange, action.PotBeforeAction / bb) && In(h.StacksizeToInitPotRange, action.StacksizeToInitialPot)
					&& In(h.StacksizeInBBRange, action.StacksizeInBB) && In(h.StacksizeInMRange, action.StacksizeInM)
					&& In(h.EffStacksizeInBBRange, action.EffStacksizeInBB) && In(h.EffStacksizeInMRange, action.EffStacksizeInM)
					&& In(h.EffStacksizeToInitPotRange, action.EffStacksizeToInitPot) && In(h.EffStacksizeToPrevActionRange, action.EffStacksizeToPrevAction)
					&& In(h.EffStacksizeToPotRange, action.EffStacksizeToPot)
					&& In(h.EffStacksizeAmongVpipedInBBRange, action.EffStacksizeAmongVpipedInBB) && In(h.EffStacksizeAmongVpipedInMRange, action.EffStacksizeAmongVpipedInM)
					&& In(h.PossibleCallRangeInBBRange, call / bb) && In(h.PossibleCallRangeInMRange, call / hand.M)
					&& In(h.PossibleCallRangeToPotRange, call / action.PotBeforeAction) && In(h.PossibleCallRangeToEffStacksizeRange, call / action.EffStacksize)
					&& In(h.PossibleCallRangeToInitialPotRange, call / action.InitialPotOnStreet) && In(h.PossibleCallRangeToPrevActionRange, call / previous)
					&& Meets(h.PossibleRaiseRangeInBBRange, raise, bb) && Meets(h.PossibleRaiseRangeInMRange, raise, hand.M)
					&& Meets(h.PossibleRaiseRangeToPotRange, raise, action.PotBeforeAction) && Meets(h.PossibleRaiseRangeToEffStacksizeRange, raise, action.EffStacksize)
					&& Meets(h.RangePossibleRaiseRangeToInitialPot, raise, action.InitialPotOnStreet) && Meets(h.PossibleRaiseRangeToPrevActionRange, raise, previous)
					&& Reaches(h.PossibleBetAmountInBBRange, bet, bb) && Reaches(h.PossibleBetAmountInMRange, bet, hand.M)
					&& Reaches(h.PossibleBetAmountToPotRange, bet, action.PotBeforeAction) && Reaches(h.PossibleBetAmountToInitialPotRange, bet, action.InitialPotOnStreet)
					&& Reaches(h.PossibleBetAmountToPrevActionRange, bet, previous)
					&& In(h.PlayersLeftInHandRange, action.PlayersLeftInHand)))
					return false;

				string hero = hand.HeroPlayerByConfig?.Nickname;
				if (!(Is(h.IsReg, action.IsReg) && Is(h.IsFish, action.IsFish) && Is(h.IsFishOrAtLeast2RegsLeft, action.IsFishOrAtLeast2RegsLeft)
					&& Is(h.IsHeroByNickname, action.Nickname == hero) && Is(h.IsNotHeroByNickname, action.Nickname != hero)
					&& Is(h.IsHeroLeftInHand, action.IsHeroByConfigLeftInHand)
					&& Is(h.IsInPositionToEveryone, action.IsInPositionToPlayersLeft) && Is(h.IsOutOfPositionToEveryone, action.IsOutOfPositionToPlayersLeft)
					&& Is(h.IsInPositionPostflopToAllVpiped, action.IsInPositionToPlayersVpiped) && Is(h.IsOutOfPositionPostflopToAllVpiped, action.IsOutOfPositionToPlayersVpiped)
					&& Is(h.IsFirstPlayersActionOnStreet, action.IsFirstPlayersActionOnStreet) && Is(h.IsRaisePossible, action.IsRaisePossible)
					&& Is(h.IsCallAllinPossible, action.IsCallAllinPossible) && Is(h.IsCallNotAllinPossible, action.IsCallNotAllinPossible)
					&& Is(h.IsRaiseNotAllinPossible, action.IsRaiseNotAllinPossible) && Is(h.IsFirstRaiseOnStreetPossible, action.IsFirstRaiseActionOnStreetPossible)
					&& Is(h.PostedStraddle, action.PostedStraddle) && Is(h.NotPostedStraddle, !action.PostedStraddle) && Is(h.HadLimpOpp, action.HadLimpOpportunity)))
					return false;

				// Before the action: nobody but folds yet, no raise yet, a limp possible.
				if (part == ParsPart.Situation)
					return Is(h.IsFirstNonFoldActionOnStreet, firstNonFold) && Is(h.IsFirstRaiseOnStreet, action.IsFirstRaiseActionOnStreetPossible)
						&& (h.IsLimp != true || action.HadLimpOpportunity);
			}

			return In(h.AmountInBBRange, action.AmountEffInBB) && In(h.AmountInMRange, action.AmountEffInM) && In(h.AmountToPotRange, action.AmountToPot)
				&& In(h.AmountToInitialPotRange, action.AmountToInitialPot) && In(h.AmountToPrevActionRange, action.AmountToPrevAction)
				&& In(h.BetSizeToEffStackRange, action.AmountToEffectiveStack)
				&& Is(h.OnlyAllin, action.IsAllin) && Is(h.ExcludeAllin, !action.IsAllin)
				&& Is(h.IsLastNonFoldActionOnStreet, action.IsLastNotFoldActionOnStreet) && Is(h.IsLastPlayersActionOnStreet, action.IsLastPlayersActionOnStreet)
				&& Is(h.IsLimp, action.IsLimp) && Is(h.IsNotLimp, !action.IsLimp)
				&& Is(h.IsFirstNonFoldActionOnStreet, firstNonFold && action.Type != ActionTypes.Fold) && Is(h.IsFirstRaiseOnStreet, action.IsFirstRaiseActionOnStreet);
		}

		/// <summary>
		/// Some amount the player could raise to, measured by unit, lies in the range.
		/// </summary>
		private static bool Meets(Range range, Range possible, double unit)
		{
			return range == null || (possible != null && possible.Right > 0 && new Range(possible.Left / unit, possible.Right / unit).Overlaps(range));
		}

		/// <summary>
		/// The player could bet at least the range's left bound, measured by unit.
		/// </summary>
		private static bool Reaches(Range range, Range possible, double unit)
		{
			return range.Left <= 0 || (possible != null && possible.Right / unit >= range.Left - 0.00001);
		}

		/// <summary>
		/// The stat ranges of the action: the stats of whoever acted, or of every villain left in
		/// the hand when the ranges are applied to them.
		/// </summary>
		private bool RangesHit(ActionInFilter filterAction, ActionInHand action, string player)
		{
			if (filterAction.StatRanges == null || filterAction.StatRanges.Count == 0)
				return true;
			IEnumerable<string> players = filterAction.IsStatRangesAppliedToLeftVillains
				? (action.VillainsLeftInHand ?? new List<string>()).NotEqual(player)
				: new[] { action.Nickname };
			return filterAction.StatRanges.All(range => players.All(x => actionHitsRanges.Hits(hand, x, range)));
		}

		/// <summary>
		/// One search of a filter's streets through the hand for one player, stopping at the
		/// first case.
		/// </summary>
		private sealed class Search
		{
			public bool Opp, Case;
			public ActionInHand OppAction, CaseAction;
			private readonly HandFilterChecker checker;
			private readonly string player;
			private readonly List<StreetFilterOptions> streets;
			private readonly int decisionStreet;

			public Search(HandFilterChecker checker, string player, List<StreetFilterOptions> streets)
			{
				this.checker = checker;
				this.player = player;
				this.streets = streets;
				decisionStreet = streets.FindLastIndex(x => x.HasAction());
			}

			private static IEnumerable<ActionRow> Rows(StreetFilterOptions street)
			{
				List<ActionRow> rows = street.ActionRows.Where(x => x.Actions.Count > 0).ToList();
				return rows.Count > 0 ? rows : new List<ActionRow> { new ActionRow() };
			}

			/// <summary>
			/// The streets up to the decision's: the earlier ones found whole, then the decision.
			/// </summary>
			public void Walk(int index, Dictionary<int, string> ids)
			{
				if (index == streets.Count)
				{
					// A filter without actions: the player has it when the hand meets its streets.
					Opp = Case = true;
					return;
				}

				List<ActionInHand> actions = checker.StreetActions(streets[index]);
				if (actions == null)
					return;
				foreach (ActionRow row in Rows(streets[index]))
				{
					int decision = index == decisionStreet ? row.Actions.Count - 1 : -1;
					if (decision < 0)
					{
						foreach (var found in Embed(row.Actions, 0, row.Actions.Count, actions, 0, ids, false))
						{
							Walk(index + 1, found.Value);
							if (Case)
								return;
						}

						continue;
					}

					ActionInFilter decisionAction = row.Actions[decision];
					foreach (var prefix in Embed(row.Actions, 0, decision, actions, 0, ids, false))
					{
						for (int i = prefix.Key; i < actions.Count && !Case; i++)
						{
							ActionInHand action = actions[i];
							Dictionary<int, string> bound = Bind(decisionAction, action, prefix.Value);
							if (bound != null && checker.OppHits(decisionAction, action, player))
							{
								Opp = true;
								OppAction = OppAction ?? action;
								if (action.Type == decisionAction.Type && checker.ParsHit(decisionAction, action, ParsPart.Action))
									After(index + 1, bound, action);
							}

							// Within a row no bet or raise it doesn't name may come between.
							if (decision > 0 && IsAggressive(action))
								break;
						}

						if (Case)
							return;
					}
				}
			}

			/// <summary>
			/// The streets after the decision's, found whole for the case.
			/// </summary>
			private void After(int index, Dictionary<int, string> ids, ActionInHand decision)
			{
				if (index == streets.Count)
				{
					Case = true;
					CaseAction = decision;
					return;
				}

				List<ActionInHand> actions = checker.StreetActions(streets[index]);
				if (actions == null)
					return;
				foreach (ActionRow row in Rows(streets[index]))
				{
					foreach (var found in Embed(row.Actions, 0, row.Actions.Count, actions, 0, ids, false))
					{
						After(index + 1, found.Value, decision);
						if (Case)
							return;
					}
				}
			}

			/// <summary>
			/// Every way the row's actions from..to can be found in the street's actions from start
			/// on: the index after the last one found, with the villains' ids bound. Strict: the
			/// first action may not pass over a bet or raise either.
			/// </summary>
			private IEnumerable<KeyValuePair<int, Dictionary<int, string>>> Embed(List<ActionInFilter> row, int from, int to,
				List<ActionInHand> actions, int start, Dictionary<int, string> ids, bool strict)
			{
				if (from == to)
				{
					yield return new KeyValuePair<int, Dictionary<int, string>>(start, ids);
					yield break;
				}

				for (int i = start; i < actions.Count; i++)
				{
					Dictionary<int, string> bound = Hits(row[from], actions[i], ids);
					if (bound != null)
					{
						foreach (var found in Embed(row, from + 1, to, actions, i + 1, bound, true))
							yield return found;
					}

					if (strict && IsAggressive(actions[i]))
						yield break;
				}
			}

			/// <summary>
			/// The ids with the villain's bound when the hand's action is the filter's; null when
			/// it is not.
			/// </summary>
			private Dictionary<int, string> Hits(ActionInFilter filterAction, ActionInHand action, Dictionary<int, string> ids)
			{
				if (action.Type != filterAction.Type || !filterAction.Positions.Overlaps(action.Position))
					return null;
				Dictionary<int, string> bound = Bind(filterAction, action, ids);
				return bound != null && checker.ParsHit(filterAction, action, ParsPart.All) && checker.RangesHit(filterAction, action, player) ? bound : null;
			}

			/// <summary>
			/// The ids with the villain's bound when the hand's action is by the filter action's
			/// side (and villain); null when it is not.
			/// </summary>
			private Dictionary<int, string> Bind(ActionInFilter filterAction, ActionInHand action, Dictionary<int, string> ids)
			{
				if (filterAction.IsPlayersAction != (action.Nickname == player))
					return null;
				if (filterAction.IsPlayersAction || filterAction.PlayerId == 0)
					return ids;
				if (ids.TryGetValue(filterAction.PlayerId, out string nickname))
					return nickname == action.Nickname ? ids : null;
				return ids.ContainsValue(action.Nickname) ? null : new Dictionary<int, string>(ids) { { filterAction.PlayerId, action.Nickname } };
			}
		}

		private bool OppHits(ActionInFilter filterAction, ActionInHand action, string player)
		{
			return CanTake(filterAction.Type, action) && filterAction.Positions.Overlaps(action.Position)
				&& ParsHit(filterAction, action, ParsPart.Situation) && RangesHit(filterAction, action, player);
		}
	}
}

/*
 * Decides whether a set of display options applies to a player in a hand. HitsInitialOptions
 * checks table, stake, position, stack and straddle conditions known at hand start, and
 * HitsOnHandStart adds start-only rules on top of it. HitsInitialOptionsBasedOnPreviousHand runs a
 * parallel check on the estimated positions and stacks a player will have in the next hand.
 * HitsDynamicOptions evaluates what changes during play, such as which display filters the player
 * has hit, the current street and preflop actions. Each method returns false at the first failed
 * condition, and both hand-start checks share HitsOpportunities for the opportunity-count filter.
 */
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Config;

namespace ZenreVex.DataView
{
	public static class DisplayOptionsHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool HitsOnHandStart(Hand hand, PlayerInHand player, PlayerInHand hero, DisplayOptions displayOptions, int playerHandsCount,
			bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId)
		{
			if (displayOptions.CanHitOnHandStart())
			{
				// Options with any FiltersToHit can't match here, since those filters are compared
				// with hit filter ids only in HitsDynamicOptions; PlayersLeftRange is tested
				// against the hand's PlayersLeftCount.
				if (HitsInitialOptions(hand, player, hero, displayOptions, playerHandsCount, playerIsFish, gameTypeStatData, contextFilterId) &&
					displayOptions.FiltersToHit.Count == 0 &&
					displayOptions.PlayersLeftRange.Contains(hand.PlayersLeftCount, 0.00001))
					return true;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool HitsInitialOptions(Hand hand, PlayerInHand player, PlayerInHand hero, DisplayOptions displayOptions, int playerHandsCount, bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId)
		{
			// Ignored options never match, whatever else holds.
			if (displayOptions.IsIgnored)
				return false;

			// Position is a flag set: a player's position matches when it shares at least one bit
			// with the allowed positions.
			if (!displayOptions.InitialPlayersRange.Contains(hand.ActivePlayersCount, 0.00001)
				|| !displayOptions.BBRange.Contains(hand.BBAmount, 0.00001)
				|| (displayOptions.Position & player.Position) <= 0)
				return false;

			// The hero's position is tested when the hero is present and not sitting out, or when
			// HerosPosition is narrower than the full set of listed positions. With the full set
			// and an absent or sitting-out hero, the test is skipped, while a narrowed set with no
			// hero fails.
			if ((hero != null && !hero.IsSittingOut
					|| displayOptions.HerosPosition !=
					(Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB))
				&& (hero == null || (displayOptions.HerosPosition & hero.Position) <= 0)
				|| !displayOptions.InitialStacksizeInMRange.Contains(player.InitialStacksizeInM, 0.00001)
				|| !displayOptions.InitialStacksizeInBBRange.Contains(player.InitialStacksizeInBB, 0.00001)
				|| !displayOptions.EffInitialStacksizeInMRange.Contains(player.EffInitialStacksizeInM, 0.00001)
				|| !displayOptions.EffInitialStacksizeInBBRange.Contains(player.EffInitialStacksizeInBB, 0.00001)
				|| !displayOptions.EffInitialStackAmongNextPlayersInBB.Contains(player.EffStackAmongNextPlayersInBB, 0.00001)
				|| !displayOptions.EffInitialStackAmongNextPlayersInM.Contains(player.EffStackAmongNextPlayersInM, 0.00001))
				return false;

			// Both the in-position and out-of-position options fail when there is no hero;
			// IsInPosition is given the hand's active player count and straddle flag.
			if (!displayOptions.HandsRange.Contains(playerHandsCount, 0.00001)
				|| (displayOptions.IsInPositionToHero
					&& (hero == null || !player.Position.IsInPosition(hero.Position, hand.ActivePlayersCount, hand.HasStraddle)))
				|| (displayOptions.IsOutOfPositionToHero
					&& (hero == null || player.Position.IsInPosition(hero.Position, hand.ActivePlayersCount, hand.HasStraddle))))
				return false;

			// For each hero stack range, a missing hero passes only when the range is zero to
			// infinity, and a present hero must fall in it. The preflop position options call
			// ActsLastPreflop with player then hero for in position, and with the arguments
			// swapped for out of position.
			if ((displayOptions.IsReg && playerIsFish
					|| (displayOptions.IsFish && !playerIsFish))
					|| (
						(hero == null || !displayOptions.HerosInitialStacksizeInBBRange.Contains(hero.InitialStacksizeInBB, 0.00001))
						&& (hero != null || !displayOptions.HerosInitialStacksizeInBBRange.IsZeroToInf))
					|| (
						(hero == null || !displayOptions.HerosInitialStacksizeInMRange.Contains(hero.InitialStacksizeInM, 0.00001))
						&& (hero != null || !displayOptions.HerosInitialStacksizeInMRange.IsZeroToInf))
					|| (displayOptions.IsInPositionToHeroPreflop && (hero == null || !StraddleHelper.ActsLastPreflop(hand.HasStraddle, player, hero)))
					|| (displayOptions.IsOutOfPositionToHeroPreflop && (hero == null || !StraddleHelper.ActsLastPreflop(hand.HasStraddle, hero, player))))
				return false;
			if ((displayOptions.IsZoom && !hand.IsZoom)
				|| (displayOptions.IsPacific && hand.Room != Rooms.Pacific)
				|| (!displayOptions.Ante.Contains(hand.Ante, 0.00001)))
				return false;

			// The effective stack against the hero is the smaller of the two initial stacks, e.g.
			// player 40 BB and hero 25 BB gives 25 BB; unless that range is zero to infinity, a
			// missing hero fails.
			if (!displayOptions.HitsOpportunities(gameTypeStatData, contextFilterId)
				|| !displayOptions.EffInitialStackVsHeroInBB.IsZeroToInf && (hero == null || !displayOptions.EffInitialStackVsHeroInBB.Contains(Math.Min(player.InitialStacksizeInBB, hero.InitialStacksizeInBB), 0.00001))
				|| !displayOptions.EffInitialStackVsHeroInM.IsZeroToInf && (hero == null || !displayOptions.EffInitialStackVsHeroInM.Contains(Math.Min(player.InitialStacksizeInM, hero.InitialStacksizeInM), 0.00001))
				|| (!displayOptions.Chipsum.Contains(hand.Chipsum, 0.00001)))
				return false;

			// A null IncludingRooms list allows any room; a non-null list, even an empty one,
			// requires the hand's room to be in it.
			if (displayOptions.IncludingRooms != null)
			{
				if (!displayOptions.IncludingRooms.Contains(hand.Room))
					return false;
			}
			// A narrowed EffStackOnFirstActionRange also requires the player to be first to act in
			// the hand, and IsEffStackOnFirstActionInBB picks whether the BB or the M effective
			// stack is compared.
			if ((displayOptions.ExcludingRooms != null && displayOptions.ExcludingRooms.Contains(hand.Room)) ||
					(displayOptions.IsNotPacific && hand.Room == Rooms.Pacific) ||
					(!displayOptions.EffStackOnFirstActionRange.IsZeroToInf &&
					 (!player.IsFirstToActInHand ||
					  !displayOptions.EffStackOnFirstActionRange.Contains(displayOptions.IsEffStackOnFirstActionInBB ? player.EffInitialStacksizeInBB : player.EffInitialStacksizeInM, 0.00001))) ||
					(displayOptions.PlayerPostedStraddle && !player.PostedStraddle))
				return false;
			// The hero-posted rule needs a player on straddle who is the hero, so a hand with
			// nobody on straddle fails.
			if (displayOptions.HeroPostedStraddle)
			{
				if (hand.PlayerOnStraddle == null || !hand.PlayerOnStraddle.IsHero)
					return false;
			}

			// Setting both HandHasStraddle and HandHasNotStraddle rejects every hand.
			if (displayOptions.HandHasStraddle && !hand.HasStraddle)
				return false;
			if (displayOptions.HandHasNotStraddle && hand.HasStraddle)
				return false;

			// The "not posted" options: neither this player nor the hero may have posted the
			// straddle.
			if (displayOptions.PlayerNotPostedStraddle && player.PostedStraddle
				|| displayOptions.HeroNotPostedStraddle && hand.PlayerOnStraddle != null && hand.PlayerOnStraddle.IsHero)
				return false;
			// A null PokerGame matches any game; otherwise the hand's game must be equal to it.
			if (displayOptions.PokerGame != null)
			{
				if (displayOptions.PokerGame == hand.PokerGame)
					return true;
				return false;
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool HitsInitialOptionsBasedOnPreviousHand(Hand hand, PlayerInHand player, PlayerInHand hero, DisplayOptions displayOptions, int handsCount,
			bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId)
		{
			// Mirrors HitsInitialOptions but judges the player as expected in the next hand, and
			// any FiltersToHit rule a match out directly.
			if (!displayOptions.CanHitOnHandStart() || displayOptions.IsIgnored)
				return false;

			// Position is tested against EstimatedPositionInNextHand, while the player count and
			// blinds still come from the current hand.
			if (displayOptions.FiltersToHit.Count != 0
				|| !displayOptions.InitialPlayersRange.Contains(hand.ActivePlayersCount, 0.00001)
				|| !displayOptions.BBRange.Contains(hand.BBAmount, 0.00001)
				|| (displayOptions.Position & player.EstimatedPositionInNextHand) <= 0)
				return false;

			// Unlike HitsInitialOptions, a present hero is position-checked here even when sitting
			// out.
			if ((hero != null || displayOptions.HerosPosition !=
					(Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB))
				&& (hero == null || (displayOptions.HerosPosition & hero.EstimatedPositionInNextHand) <= 0))
				return false;

			// Stack ratios are the estimated next-hand stack divided by the current hand's M or
			// BBAmount, then passed through RoundDeviation, e.g. an estimated 3000 with BBAmount
			// 100 gives 30 BB.
			if (!displayOptions.InitialStacksizeInMRange.Contains(DoubleExtensions.RoundDeviation(player.EstimatedInitialStackInNextHand / hand.M), 0.00001)
				|| !displayOptions.InitialStacksizeInBBRange.Contains(DoubleExtensions.RoundDeviation(player.EstimatedInitialStackInNextHand / hand.BBAmount), 0.00001)
				|| !displayOptions.EffInitialStacksizeInBBRange.Contains(DoubleExtensions.RoundDeviation(player.EstimatedEffInitialStackInNextHand / hand.BBAmount), 0.00001)
				|| !displayOptions.EffInitialStacksizeInMRange.Contains(DoubleExtensions.RoundDeviation(player.EstimatedEffInitialStackInNextHand / hand.M), 0.00001))
				return false;

			// Each hero-dependent range passes when it is zero to infinity; otherwise it needs a
			// hero whose estimated stack, or the smaller of both estimated stacks, lands in it.
			if (!(displayOptions.EffInitialStackVsHeroInBB.IsZeroToInf
					|| (hero != null && displayOptions.EffInitialStackVsHeroInBB.Contains(DoubleExtensions.RoundDeviation(Math.Min(player.EstimatedInitialStackInNextHand, hero.EstimatedInitialStackInNextHand) / hand.BBAmount), 0.00001)))
				|| !(displayOptions.EffInitialStackVsHeroInM.IsZeroToInf
					|| (hero != null && displayOptions.EffInitialStackVsHeroInM.Contains(DoubleExtensions.RoundDeviation(Math.Min(player.EstimatedInitialStackInNextHand, hero.EstimatedInitialStackInNextHand) / hand.M), 0.00001)))
				|| !(displayOptions.HerosInitialStacksizeInBBRange.IsZeroToInf
					|| (hero != null && displayOptions.HerosInitialStacksizeInBBRange.Contains(DoubleExtensions.RoundDeviation(hero.EstimatedInitialStackInNextHand / hand.BBAmount), 0.00001)))
				|| !(displayOptions.HerosInitialStacksizeInMRange.IsZeroToInf
					|| (hero != null && displayOptions.HerosInitialStacksizeInMRange.Contains(DoubleExtensions.RoundDeviation(hero.EstimatedInitialStackInNextHand / hand.M), 0.00001)))
				|| !displayOptions.HandsRange.Contains(handsCount, 0.00001))
				return false;

			// The in-position tests use both estimated next-hand positions and the hand's
			// EstimatedActivePlayersCountInNextHand.
			if ((displayOptions.IsInPositionToHero
					&& (hero == null || !player.EstimatedPositionInNextHand.IsInPosition(hero.EstimatedPositionInNextHand, hand.EstimatedActivePlayersCountInNextHand, hand.HasStraddle)))
				|| (displayOptions.IsOutOfPositionToHero
					&& (hero == null || player.EstimatedPositionInNextHand.IsInPosition(hero.EstimatedPositionInNextHand, hand.EstimatedActivePlayersCountInNextHand, hand.HasStraddle))))
				return false;

			// Preflop position here compares the Positions values numerically: in position needs
			// the player's estimated value below the hero's, out of position needs it above, and
			// equal values fail both.
			if (displayOptions.IsReg && playerIsFish || displayOptions.IsFish && !playerIsFish
				|| displayOptions.IsInPositionToHeroPreflop
					&& (hero == null || player.EstimatedPositionInNextHand >= hero.EstimatedPositionInNextHand)
				|| displayOptions.IsOutOfPositionToHeroPreflop
					&& (hero == null || player.EstimatedPositionInNextHand <= hero.EstimatedPositionInNextHand)
				|| (displayOptions.IsZoom && !hand.IsZoom)
				|| (displayOptions.IsPacific && hand.Room != Rooms.Pacific)
				|| (!displayOptions.Ante.Contains(hand.Ante, 0.00001)))
				return false;

			// Same null-or-membership room rules as HitsInitialOptions, folded into one condition.
			if (!displayOptions.HitsOpportunities(gameTypeStatData, contextFilterId)
				|| !displayOptions.Chipsum.Contains(hand.Chipsum, 0.00001)
				|| (displayOptions.IncludingRooms != null && !displayOptions.IncludingRooms.Contains(hand.Room))
				|| (displayOptions.ExcludingRooms != null && displayOptions.ExcludingRooms.Contains(hand.Room)))
				return false;

			if (displayOptions.IsNotPacific && hand.Room == Rooms.Pacific)
				return false;

			// This check reads the player's current first-to-act flag and effective stacks, not
			// next-hand estimates.
			if (!displayOptions.EffStackOnFirstActionRange.IsZeroToInf &&
				(!player.IsFirstToActInHand ||
				 !displayOptions.EffStackOnFirstActionRange.Contains(displayOptions.IsEffStackOnFirstActionInBB ? player.EffInitialStacksizeInBB : player.EffInitialStacksizeInM, 0.00001)))
				return false;

			if (displayOptions.PlayerPostedStraddle && !player.PostedStraddle)
				return false;
			if (displayOptions.HeroPostedStraddle)
			{
				if (hand.PlayerOnStraddle == null || !hand.PlayerOnStraddle.IsHero)
					return false;
			}

			if (displayOptions.HandHasStraddle && !hand.HasStraddle)
				return false;
			if (displayOptions.HandHasNotStraddle && hand.HasStraddle)
				return false;

			if (displayOptions.PlayerNotPostedStraddle && player.PostedStraddle
				|| displayOptions.HeroNotPostedStraddle && hand.PlayerOnStraddle != null && hand.PlayerOnStraddle.IsHero)
				return false;

			if (displayOptions.PokerGame != null)
			{
				if (displayOptions.PokerGame == hand.PokerGame)
					return true;
				return false;
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool HitsDynamicOptions(DisplayOptions options, PlayerDynamicDisplayData data)
		{
			// No options at all counts as a match, while ignored options or missing dynamic data
			// never match.
			if (options == null)
				return true;
			if (options.IsIgnored || data == null)
				return false;

			if (options.FiltersToHit.Count > 0)
			{
				// In OR mode one hit filter is enough; otherwise every listed filter must have
				// been hit.
				if (options.IsIncludingFiltersOR ? !options.FiltersToHit.Any(x => data.HitedDisplayFiltersIds.Contains(x)) : !options.FiltersToHit.All(x => data.HitedDisplayFiltersIds.Contains(x)))
					return false;
			}

			if (options.ExcludingFilters.Count > 0)
			{
				// Exclusion mirrors this: in OR mode any hit excluding filter rejects, otherwise
				// only hitting all of them does; e.g. excluding {3, 5} with only 3 hit rejects in
				// OR mode and passes otherwise.
				if (options.IsExcludingFiltersOR ? options.ExcludingFilters.Any(x => data.HitedDisplayFiltersIds.Contains(x)) : options.ExcludingFilters.All(x => data.HitedDisplayFiltersIds.Contains(x)))
					return false;
			}

			// A folded player is hidden if either this option or the global HideHudIfFolded
			// setting asks for it; each preflop action flag, once set, requires that action from
			// the player.
			if ((options.HideWhenPlayerFolded || ConfigHudGeneral.I.HideHudIfFolded) && data.IsFolded
					|| (options.IsPlayerDid3bet && !data.Did3betPreflop)
					|| (options.IsPlayerDidCall3bet && !data.Called3betPreflop)
					|| (options.IsPlayerDidCallOpenRaise && !data.CalledOpenRaisePreflop)
					|| (options.IsPlayerDidOpenRaise && !data.OpenRaisedPreflop)
					|| (options.IsHuOnFlop && !data.IsHeadsUpOnFlop)
					|| !options.ShowOnPreflop && data.CurrentStreet == Streets.Preflop)
				return false;

			// Each street has its own show flag; a street value other than these four is not
			// filtered by them.
			if (!options.ShowOnFlop && data.CurrentStreet == Streets.Flop)
				return false;

			if (!options.ShowOnTurn && data.CurrentStreet == Streets.Turn)
				return false;

			if (!options.ShowOnRiver && data.CurrentStreet == Streets.River)
				return false;

			// A 2-to-10 players-left range is treated as unrestricted, so the count is not tested.
			if (!(options.PlayersLeftRange.IsFrom2To10 || options.PlayersLeftRange.Contains(data.PlayersLeftCount, 0.00001)))
				return false;

			// A narrowed range fails when the BB value is null; IsEffStackOnFirstActionInBB then
			// picks the BB or M value, and the range among VPIP players below works the same way
			// with its own flag.
			if (!options.EffStackOnFirstActionRange.IsZeroToInf && !(data.EffStackOnFirstActionInBB != null && options.EffStackOnFirstActionRange.Contains(options.IsEffStackOnFirstActionInBB ? data.EffStackOnFirstActionInBB.Value : data.EffStackOnFirstActionInM.Value, 0.00001)))
				return false;

			if (!options.EffStackOnFirstActionAmongVpipedRange.IsZeroToInf && !(data.EffStackOnFirstActionAmongVpipedInBB != null && options.EffStackOnFirstActionAmongVpipedRange.Contains(options.IsEffStackOnFirstActionAmongVpipedInBB ? data.EffStackOnFirstActionAmongVpipedInBB.Value : data.EffStackOnFirstActionAmongVpipedInM.Value, 0.00001)))
				return false;

			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool HitsOpportunities(this DisplayOptions displayOptions, GameTypeStatData gameTypeStatData, int contextFilterId)
		{
			// Matches outright when neither the options nor the context gives a filter id, or when
			// the range is zero to infinity.
			if (displayOptions.OpportuniesFilterId == 0 && contextFilterId == 0 || displayOptions.Opportunities.IsZeroToInf)
				return true;
			// Without stat data the opportunity count is taken as zero, so only a range containing
			// 0 passes.
			if (gameTypeStatData == null)
				return displayOptions.Opportunities.Contains(0, 0.00001);
			// The options' own filter id wins over the context id; e.g. OpportuniesFilterId 0 with
			// contextFilterId 7 counts opportunities for filter 7.
			return displayOptions.Opportunities.Contains(gameTypeStatData.GetOpportunities(displayOptions.OpportuniesFilterId == 0
				? contextFilterId
				: displayOptions.OpportuniesFilterId), 0.00001);
		}
	}
}

/*
 * Applies an optional set of position, stack, bet-sizing and naming adjustments to a Filter,
 * changing its hand options, preflop actions and display name in one pass. ApplyToFilter edits the
 * name in a fixed order: positions first, then the ActionOnFilter callback, then bet sizing and
 * Parameter, and finally Name replaces it.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Packages
{
	public class StatChanges
	{
		//###################################
		//#		  	Positions					#
		//###################################

		public Positions? PlayerPositions;
		public Positions? VillainPositions;

		public Range PlayerStackRange;
		public Range VillainStackRange;
		public Range PlayerEffectiveStackRange;
		public Range VillainEffectiveStackRange;

		public Action<Filter> ActionOnFilter;

		public double? BetSizingLeft;
		public double? BetSizingRight;

		public string Parameter;
		public string Name;
		public void ApplyToFilter(Filter filter)
		{
			if (PlayerPositions != null) {
				filter.HandOptions.AddOrSet(HandOptionParameters.PlayersPosition, (double)PlayerPositions);

				// Each preflop player action gets the union of every listed position flag, leaving
				// the position choice to the hand option set just above.
				filter.GetAllPlayerActions(Streets.Preflop).ForEach(x => x.Positions = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB);
			}

			if (VillainPositions != null) {
				// Villain preflop actions, including the first ones, are all set to the same
				// VillainPositions mask.
				filter.GetAllActions(Streets.Preflop).Where(x => x.IsVillainsAction).ForEach(a => a.Positions = (Positions)VillainPositions);
				filter.GetFirstActions(x => x.IsVillainsAction, Streets.Preflop).ForEach(a => a.Positions = (Positions)VillainPositions);
			}

			// At most one position helper renames the filter: player only, player versus villain,
			// or villain only.
			if (PlayerPositions != null && VillainPositions == null) {
				filter.Name = PackageNameHelper.SetPositions((Positions)PlayerPositions, filter.Name);
			} else if (PlayerPositions != null) {
				filter.Name = PackageNameHelper.SetPositionsVsPositions((Positions)PlayerPositions, (Positions)VillainPositions, filter.Name);
			} else if (VillainPositions != null) {
				filter.Name = PackageNameHelper.SetVsPositions((Positions)VillainPositions, filter.Name);
			}

			ActionOnFilter?.Invoke(filter);

			if (BetSizingLeft != null || BetSizingRight != null) {
				// A missing bound becomes 0 or positive infinity, so only BetSizingRight = 3 names
				// the range 0 to 3 BB.
				filter.Name = PackageNameHelper.SetBetSizingInBB(BetSizingLeft ?? 0d, BetSizingRight ?? double.PositiveInfinity, filter.Name);
			}
			if (Parameter != null) {
				filter.Name = PackageNameHelper.AddParameter(filter.Name, Parameter);
			}
			if (Name != null) {
				// Name discards every name built by the earlier steps.
				filter.Name = Name;
			}
		}
	}
}

using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Model
{
	/// <summary>
	/// A filter as hands are checked against it during import and on the HUD: prepared once
	/// (Prepare) with what the checks read, its streets in street order, the reading of its hand
	/// options and its hand strength as an expression (null when it sets none).
	/// </summary>
	public class FilterCheckProxy
	{
		public Filter BaseFilter;

		public List<StreetFilterOptions> Streets;

		public HandOptionsParametersOverlayHelper HandOptions;

		public HandStrengthProxy HandStrength;

		/// <summary>
		/// The type of the last player's action of the filter, the one the hand is checked for.
		/// </summary>
		public Poker.ActionTypes? LastPlayersActionType;

		private readonly object _lock = new object();

		/// <summary>
		/// Prepares the filter for subfilter checks as well (Filter.PrepareToSubfilterChecking);
		/// once done it is kept.
		/// </summary>
		public FilterCheckProxy Prepare()
		{
			lock (_lock)
			{
				if (Streets != null)
					return this;
				BaseFilter.PrepareToSubfilterChecking();
				HandOptions = new HandOptionsParametersOverlayHelper(BaseFilter.HandOptions).Build();
				HandStrength = BaseFilter.HandStregth.IsDefault() ? null : HandStrengthProxy.FromCard(BaseFilter.HandStregth.Card);
				Streets = BaseFilter.StreetsSorted();
				LastPlayersActionType = Streets.SelectMany(x => x.ActionRows).SelectMany(x => x.Actions).LastOrDefault(x => x.IsPlayersAction)?.Type;
				return this;
			}
		}
	}
}

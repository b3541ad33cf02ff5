// STAND-IN: the statistics engine that checks a hand against the prepared filters and filter
// groups (which filters each player hit, with cases and opportunities) is not in this tree and no
// package serves it; this stand-in finds no filter data for any hand (null).
using System.Collections.Generic;
using Hand = ZenreVex.ParseAndProcess.Hand;

namespace ZenreVex.Import
{
	public class BuildStatsDataHelper
	{
		public BuildStatsHandData GetBuildStatsHandData(Hand hand, List<FilterGroupProxy> filterGroupsToCheck, FiltersGraphNode filtersGraph)
		{
			return null;
		}
	}
}

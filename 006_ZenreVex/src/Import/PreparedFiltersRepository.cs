// STAND-IN: the filters prepared for import (the graph of filters to check per game type and the
// filter groups checked with them) belong to the statistics engine this tree does not hold; this
// stand-in prepares no filters (no graph, no groups).
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
	public class PreparedFiltersRepository
	{
		public FiltersGraphNode GetFiltersGraphToImport(GameType gameType)
		{
			return null;
		}

		public List<FilterGroupProxy> GetFilterGroupsToImport(GameType gameType)
		{
			return new List<FilterGroupProxy>();
		}
	}
}

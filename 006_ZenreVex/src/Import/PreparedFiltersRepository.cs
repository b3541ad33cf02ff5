using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Model.Interfaces;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
	/// <summary>
	/// The filters that statistics are built for, per game type: those of the HUD and popup
	/// profiles the game-type settings give the game type and the game types it is a subtype of
	/// (their stats are read together), with the filters they depend on and the required stats
	/// their cells need (built by RequiredStatsBuilder, stored under the stat's number as filter
	/// id, as GameTypeStatData.GetRequiredStatData reads them). They are prepared once and kept
	/// until a filter, filter group, expression stat or profile is saved.
	/// </summary>
	public class PreparedFiltersRepository
	{
		private readonly List<KeyValuePair<GameType, Prepared>> _prepared = new List<KeyValuePair<GameType, Prepared>>();

		private class Prepared
		{
			public FiltersGraphNode Graph;
			public List<FilterGroupProxy> Groups;
		}

		public PreparedFiltersRepository()
		{
			Workflow.EventAggregator.GetEvent<MultiEntitySaved<Filter>>().Subscribe(x => Clear());
			Workflow.EventAggregator.GetEvent<MultiEntitySaved<FilterGroup>>().Subscribe(x => Clear());
			Workflow.EventAggregator.GetEvent<MultiEntitySaved<ExpressionStat>>().Subscribe(x => Clear());
			Workflow.EventAggregator.GetEvent<MultiEntitySaved<HudProfile>>().Subscribe(x => Clear());
			Workflow.EventAggregator.GetEvent<MultiEntitySaved<PopupProfile>>().Subscribe(x => Clear());
		}

		public FiltersGraphNode GetFiltersGraphToImport(GameType gameType)
		{
			return Get(gameType).Graph;
		}

		public List<FilterGroupProxy> GetFilterGroupsToImport(GameType gameType)
		{
			return Get(gameType).Groups;
		}

		public void Clear()
		{
			lock (_prepared)
				_prepared.Clear();
		}

		private Prepared Get(GameType gameType)
		{
			lock (_prepared)
			{
				Prepared prepared = _prepared.FirstOrDefault(x => x.Key.Equals(gameType)).Value;
				if (prepared == null)
				{
					prepared = Prepare(gameType);
					_prepared.Add(new KeyValuePair<GameType, Prepared>(gameType, prepared));
				}

				return prepared;
			}
		}

		private static Prepared Prepare(GameType gameType)
		{
			ConfigGameTypes config = ConfigGameTypes.I;
			List<Popup> popups = new[] { gameType }.Concat(config.GetParentGametypes(gameType))
				.SelectMany(x => new[] { config.GetHudProfileId(x).GetEntity<HudProfile>()?.Popup, config.GetPopupProfileId(x).GetEntity<PopupProfile>()?.Popup })
				.NotNull().ToList();

			List<Filter> filters = popups.SelectMany(x => x.GetFiltersToImportWithDependancies(new HashSet<int>())).Distinct()
				.Select(x => x.GetEntity<Filter>()).NotNull().ToList();
			foreach (RequiredStats stat in popups.SelectMany(x => x.GetAllStatPageItems()).Select(x => x.Content)
				.OfType<IHasRequiredStatsToImport>().SelectMany(x => x.GetRequiredStatsToImport()).Distinct())
			{
				Filter filter = RequiredStatsBuilder.Build(stat).Compile();
				filter.Id = (int)stat;
				filters.Add(filter);
			}

			return new Prepared { Graph = BuildGraph(filters), Groups = GroupsOf(filters) };
		}

		/// <summary>
		/// The filter groups the filters sort their hands by: their postflop groups (Hold'em and
		/// Omaha) and board groups.
		/// </summary>
		public static List<FilterGroupProxy> GroupsOf(IEnumerable<Filter> filters)
		{
			var converter = new FilterGroupProxyConverter();
			return filters.SelectMany(x => BuildStatsDataHelper.PostflopGroupsIds(x, false).Concat(BuildStatsDataHelper.PostflopGroupsIds(x, true))
					.Concat(x.GetBoardGroupIds() ?? new List<int>()))
				.Distinct().Select(x => x.GetEntity<FilterGroup>()).NotNull().Select(converter.Convert).ToList();
		}

		/// <summary>
		/// The filters as a tree under a root that stands for every hand: each one under the
		/// narrowest filter already placed that it is a subfilter of (Filter.IsSubfilter), in the
		/// case list when its opportunity needs the other's case, else in the opportunity list.
		/// Filters with fewer parents are placed first (SubfilterComparer), so parents come before
		/// their children.
		/// </summary>
		public static FiltersGraphNode BuildGraph(List<Filter> filters)
		{
			var root = new FiltersGraphNode { Filter = new Filter { Name = string.Empty }, ChildNodesCase = new List<FiltersGraphNode>(), ChildNodesOpp = new List<FiltersGraphNode>() };
			List<FilterCheckProxy> proxies = filters.Select(x => new FilterCheckProxy { BaseFilter = x }.Prepare()).ToList();
			var cache = new SubfiltersCache(filters);
			var placed = new List<FiltersGraphNode>();
			foreach (FilterCheckProxy proxy in proxies.OrderBy(x => x.BaseFilter, new SubfilterComparer(cache)))
			{
				Filter filter = proxy.BaseFilter;
				FiltersGraphNode parent = placed.Where(x => cache.IsSubFilter(filter, x.Filter))
					.OrderByDescending(x => cache.ParentFiltersCount(x.Filter)).FirstOrDefault();
				bool requiresHitCase = parent == null || cache.RequiresHitCase(filter, parent.Filter);
				parent = parent ?? root;
				List<FiltersGraphNode> list = requiresHitCase ? parent.ChildNodesCase : parent.ChildNodesOpp;
				var node = new FiltersGraphNode
				{
					Filter = filter,
					FilterCheckProxy = proxy,
					ParentNode = parent,
					IndexInParentNode = list.Count,
					ChildNodesCase = new List<FiltersGraphNode>(),
					ChildNodesOpp = new List<FiltersGraphNode>()
				};
				list.Add(node);
				placed.Add(node);
			}

			return root;
		}
	}
}

/*
 * Precomputes, for a fixed list of filters, an n-by-n table of Filter.IsSubfilter results together
 * with the hit-case flag from each test. It also counts, for each filter, the true entries in its
 * row (parents) and in its column (children). Queries find a filter's position through a
 * dictionary, so a filter missing from the constructor list throws KeyNotFoundException. Building
 * the table costs n×(n−1) IsSubfilter calls.
 */
using System.Collections.Generic;
using ZenreVex.Model;

namespace ZenreVex.Import
{
	public class SubfiltersCache
	{
		private readonly Dictionary<Filter, int> _filters;
		private readonly bool[][] _isSubFilter;
		private readonly bool[][] _requiresHitCase;
		private readonly int[] _parentFiltersCount;
		private readonly int[] _childFiltersCount;

		private int IndexOf(Filter filter) => _filters[filter];

		/// <summary>
		/// Every filter checked against every other (Filter.IsSubfilter); the filters must have
		/// been prepared for it.
		/// </summary>
		public SubfiltersCache(IList<Filter> filters)
		{
			int count = filters.Count;
			_filters = new Dictionary<Filter, int>();
			for (int i = 0; i < count; i++)
				_filters[filters[i]] = i;
			_isSubFilter = new bool[count][];
			_requiresHitCase = new bool[count][];
			_parentFiltersCount = new int[count];
			_childFiltersCount = new int[count];
			for (int i = 0; i < count; i++)
			{
				_isSubFilter[i] = new bool[count];
				_requiresHitCase[i] = new bool[count];
				for (int j = 0; j < count; j++)
				{
					// The diagonal is skipped, so no filter counts as its own parent or child; the
					// hit-case flag is written through the out parameter even when the test
					// returns false.
					if (i == j || !filters[i].IsSubfilter(filters[j], out _requiresHitCase[i][j]))
						continue;
					_isSubFilter[i][j] = true;
					_parentFiltersCount[i]++;
					_childFiltersCount[j]++;
				}
			}
		}

		public bool IsSubFilter(Filter filter1, Filter filter2) => _isSubFilter[IndexOf(filter1)][IndexOf(filter2)];
		public bool RequiresHitCase(Filter filter1, Filter filter2) => _requiresHitCase[IndexOf(filter1)][IndexOf(filter2)];
		public bool IsSubFilter(Filter filter1, Filter filter2, out bool requiresHitCase)
		{
			int index1 = IndexOf(filter1);
			int index2 = IndexOf(filter2);
			bool isSubFilter = _isSubFilter[index1][index2];
			// The flag is ANDed with the subfilter result, so it is reported as false for any pair
			// that is not a subfilter.
			requiresHitCase = isSubFilter && _requiresHitCase[index1][index2];
			return isSubFilter;
		}

		public int ParentFiltersCount(Filter filter) => _parentFiltersCount[IndexOf(filter)];
		public int ChildFiltersCount(Filter filter) => _childFiltersCount[IndexOf(filter)];
	}
}

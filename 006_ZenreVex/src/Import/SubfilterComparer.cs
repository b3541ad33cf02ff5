/*
 * Sorts filters by their parent count in SubfiltersCache, fewest first. On a tie, x and y are
 * swapped so that more child filters comes first. For example, (0 parents, 3 children) sorts
 * before (0, 1), which sorts before (2, 5).
 */
using System;
using System.Collections.Generic;
using ZenreVex.Model;

namespace ZenreVex.Import
{
	public class SubfilterComparer : IComparer<Filter>
	{
		private readonly SubfiltersCache _cache;

		public SubfilterComparer(SubfiltersCache cache)
		{
			_cache = cache;
		}

		public int Compare(Filter x, Filter y)
		{
			if (x == null)
				throw new ArgumentNullException(nameof(x));
			if (y == null)
				throw new ArgumentNullException(nameof(y));
			int comparison = _cache.ParentFiltersCount(x).CompareTo(_cache.ParentFiltersCount(y));
			if (comparison != 0)
				return comparison;
			return _cache.ChildFiltersCount(y).CompareTo(_cache.ChildFiltersCount(x));
		}
	}
}

/*
 * Wraps a filter group in a proxy holding the group, its short id and a check proxy looked up by
 * filter id; null input throws.
 */
using System;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Import
{
	public class FilterGroupProxyConverter : IConverter<FilterGroup, FilterGroupProxy>
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FilterGroupProxy Convert(FilterGroup filterGroup)
		{
			if (filterGroup == null)
			{
				throw new ArgumentNullException(nameof(filterGroup));
			}

			return new FilterGroupProxy
			{
				FilterGroup = filterGroup,
				ShortId = filterGroup.ShortId,
				FilterCheckProxy = Workflow.Get<FilterCheckProxyProvider>().GetProxyReference(filterGroup.FilterId)
			};
		}
	}
}

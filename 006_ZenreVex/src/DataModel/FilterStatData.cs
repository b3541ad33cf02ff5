/*
 * Pairs a StatData with a filter's short id and turns its case count into a rounded percentage of
 * opportunities. ToFsd wraps an existing StatData with an id.
 */
using System;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public struct FilterStatData
    {
        public ushort FilterShortId;
        public StatData StatData;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterStatData(ushort filterShortId, StatData statData)
        {
            StatData = statData;
            FilterShortId = filterShortId;
        }
    }

    public static class FilterStatDataExt
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double StatValue(this FilterStatData statData)
        {
            // With zero cases it returns 0 before dividing, so zero cases over zero opportunities
            // gives 0, not NaN.
            if (statData.StatData.Cases == 0)
                return 0;

            // For example, 3 cases over 8 opportunities gives 37.5, which Math.Round rounds to the
            // even value 38.
            return Math.Round((double)statData.StatData.Cases / statData.StatData.Opportunities * 100);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FilterStatData ToFsd(this StatData statData, ushort filterShortId)
        {
            return new FilterStatData(filterShortId, statData);
        }
    }
}

/*
 * An IHandGroupProvider that ignores the hand and returns the one FilterGroup given at
 * construction, so all hands share that group.
 */
using ZenreVex.ParseAndProcess;
using ZenreVex.Model;

namespace ZenreVex.DataView.HandList
{
    public class SingleHandGroupProvider : IHandGroupProvider
    {
        private readonly FilterGroup _filterGroup;

        public SingleHandGroupProvider(FilterGroup filterGroup)
        {
            _filterGroup = filterGroup;
        }

        public FilterGroup GetGroup(Hand hand)
        {
            return _filterGroup;
        }
    }
}

/*
 * An IHandGroupProvider that assigns no group: GetGroup returns null for every hand.
 */
using ZenreVex.Model;

namespace ZenreVex.DataView.HandList
{
    public class NullHandGroupProvider : IHandGroupProvider
    {
        public FilterGroup GetGroup(ParseAndProcess.Hand hand)
        {
            return null;
        }
    }
}

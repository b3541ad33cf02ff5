/*
 * Contract for choosing a FilterGroup for a given Hand.
 */
using ZenreVex.ParseAndProcess;
using ZenreVex.Model;

namespace ZenreVex.DataView.HandList
{
    public interface IHandGroupProvider
    {
        FilterGroup GetGroup(Hand hand);
    }
}

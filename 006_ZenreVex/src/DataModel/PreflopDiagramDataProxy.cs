using System.Collections.Generic;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The hand ids of a preflop diagram by cell (0..168), raises and calls apart, as the diagram
    /// views draw them.
    /// </summary>
    public class PreflopDiagramDataProxy
    {
        public Dictionary<byte, List<int>> CallHands = new Dictionary<byte, List<int>>();

        public Dictionary<byte, List<int>> RaiseHands = new Dictionary<byte, List<int>>();

        /// <summary>
        /// The call (isCall) or raise hands of the cell; an empty list when it has none.
        /// </summary>
        public List<int> GetHands(bool isCall, byte cellNmb)
        {
            return (isCall ? CallHands : RaiseHands).TryGetValue(cellNmb, out var hands) ? hands : new List<int>();
        }
    }
}

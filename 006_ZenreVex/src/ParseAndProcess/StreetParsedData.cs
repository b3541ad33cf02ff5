using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One street as read from a hand history: the whole board dealt so far (e.g. "AhKd7c2s" on
    /// the turn) and the actions. Streets added for a second run have neither (null).
    /// </summary>
    public class StreetParsedData
    {
        public Streets Street { get; }

        public string Board { get; }

        public List<ActionParsedData> Actions { get; }

        public StreetParsedData(Streets street, string board, List<ActionParsedData> actions)
        {
            Street = street;
            Board = board;
            Actions = actions;
        }
    }
}

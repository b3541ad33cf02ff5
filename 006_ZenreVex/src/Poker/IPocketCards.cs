using System.Collections.Generic;

namespace ZenreVex.Poker
{
    /// <summary>
    /// A player's hole cards, Hold'em (two) or Omaha (four).
    /// </summary>
    public interface IPocketCards
    {
        /// <summary>
        /// The cards as rank and suit letters, e.g. "AhJs".
        /// </summary>
        string AbbreviationAhJs { get; }

        List<Card> Cards { get; }
    }
}

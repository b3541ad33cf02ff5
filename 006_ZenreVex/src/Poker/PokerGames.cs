namespace ZenreVex.Poker
{
    /// <summary>
    /// The poker game of a hand; a HUD's display options may be limited to one of them.
    /// </summary>
    public enum PokerGames
    {
        TexasHoldem,
        Omaha
    }
}

namespace ZenreVex.Poker
{
    /// <summary>
    /// A player's standing in the tournament of a hand: rebuys so far and, once the player is out
    /// (or has won), the place, prize and bounties won.
    /// </summary>
    public class PlayerHandTournamentInfo
    {
        public int Place { get; set; }

        public double Prize { get; set; }

        public double Bounty { get; set; }

        public bool LeftTournament { get; set; }

        public bool DidRebuy { get; set; }

        public int RebuysCount { get; set; }

        public double RebuyAmount { get; set; }

        /// <summary>
        /// A player the history says nothing about gets an empty standing.
        /// </summary>
        public static PlayerHandTournamentInfo FromParsedData(PlayerHandTournamentInfo data)
        {
            return data ?? new PlayerHandTournamentInfo();
        }
    }
}

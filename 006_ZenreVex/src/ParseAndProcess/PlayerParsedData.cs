using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// What a hand history says about one seated player. Values a room's history may leave out
    /// are nullable; PlayerInHand.FromParsedData turns them into 0 or false.
    /// </summary>
    public class PlayerParsedData
    {
        public string Nickname { get; set; }

        public int SeatNmb { get; set; }

        public double Stacksize { get; set; }

        public IPocketCards PocketCards { get; set; }

        public bool IsHero { get; set; }

        public bool? IsSittingOut { get; set; }

        public bool? PostedSmallBlind { get; set; }

        public bool? PostedBigBlind { get; set; }

        public bool? PostedSmallBlindOutOfQueue { get; set; }

        public bool? PostedBigBlindOutOfQueue { get; set; }

        public bool PostedStraddle { get; set; }

        /// <summary>
        /// The ante the player posted in a hand where one player posts it for the table (a big
        /// blind ante), 0 for the others; null where each player posts the hand's ante.
        /// </summary>
        public double? PostedAnte { get; set; }

        public double? ReturnedBet { get; set; }

        public double? PotWonAtSd { get; set; }

        public double? AmountWon { get; set; }

        /// <summary>
        /// Place, prize, rebuys and bounties when the history states them; null otherwise.
        /// </summary>
        public PlayerHandTournamentInfo TournamentInfo { get; set; }
    }
}

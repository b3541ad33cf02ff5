using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// What a tournament hand's history says about its tournament (HandParseResult.TournamentInfo).
    /// BuyIn is without the rake.
    /// </summary>
    public class TournamentInfoParsed
    {
        public long? TournamentId { get; set; }

        public double BuyIn { get; set; }

        public double Rake { get; set; }

        public Currencies? Currency { get; set; }

        /// <summary>
        /// The bounty part of the buy-in; null in a tournament without bounties.
        /// </summary>
        public double? Bounty { get; set; }

        public TournamentSpeedTypes SpeedType { get; set; }

        public bool IsDoubleOrNothing { get; set; }

        public bool IsShootout { get; set; }

        public string UniqueTournamentName { get; set; }
    }
}

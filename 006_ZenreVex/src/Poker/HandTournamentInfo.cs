using ZenreVex.ParseAndProcess;

namespace ZenreVex.Poker
{
    /// <summary>
    /// The tournament a hand was played in, as far as the hand tells. BuyIn is without the rake
    /// and includes the bounty.
    /// </summary>
    public class HandTournamentInfo
    {
        public long TournamentId { get; set; }

        public double BuyIn { get; set; }

        public double Rake { get; set; }

        public Currencies Currency { get; set; }

        public double? Bounty { get; set; }

        public TournamentSpeedTypes SpeedType { get; set; }

        public bool IsDoubleOrNothing { get; set; }

        public bool IsShootout { get; set; }

        public string UniqueTournamentName { get; set; }

        /// <summary>
        /// The table size the history states; 0 when it states none.
        /// </summary>
        public int TableSize { get; set; }

        public bool HasBounty => Bounty.HasValue;

        public double BuyInWithRake => BuyIn + Rake;

        public double BuyInWithoutBounty => BuyIn - (Bounty ?? 0);

        public static HandTournamentInfo FromParsedData(TournamentInfoParsed data, int? tableSize)
        {
            return new HandTournamentInfo
            {
                TournamentId = data.TournamentId ?? 0,
                BuyIn = data.BuyIn,
                Rake = data.Rake,
                Currency = data.Currency ?? Currencies.Undefined,
                Bounty = data.Bounty,
                SpeedType = data.SpeedType,
                IsDoubleOrNothing = data.IsDoubleOrNothing,
                IsShootout = data.IsShootout,
                UniqueTournamentName = data.UniqueTournamentName,
                TableSize = tableSize ?? 0
            };
        }
    }
}

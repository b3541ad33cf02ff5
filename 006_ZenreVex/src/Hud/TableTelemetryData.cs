/*
 * Captures a table's game format, stakes and room as flat fields, filled from an imported hand by
 * FromHand. GameType and LimitInfo are rebuilt from those fields on every read, so a changed field
 * shows up in the next read. Money is kept in whole cents, and only the amount that fits the
 * format is set: buy-in for tournaments, big blind for cash.
 */
using System;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public class TableTelemetryData
    {
        public bool IsLimit;

        public bool IsNoLimit;

        public bool IsPotLimit;

        public bool IsCap;

        public bool IsOmaha;

        public int TableSize;

        public bool IsTourney;

        public bool IsZoom;

        public int BuyInInCents;

        public int BigBlindInCents;

        public Rooms Room;

        public bool HasStraddlePoster;

        /// <summary>
        /// Holdem is anything that is not Omaha and cash is anything that is not a tourney. The
        /// player range is fixed at exactly TableSize, so a 6-seat table gives 6 to 6.
        /// </summary>
        public GameType GameType
        {
            get
            {
                return new GameType
                {
                    IsHoldem = !IsOmaha,
                    IsOmaha = IsOmaha,
                    IsNoLimit = IsNoLimit,
                    IsLimit = IsLimit,
                    IsPotLimit = IsPotLimit,
                    IsCash = !IsTourney,
                    IsTourney = IsTourney,
                    IsZoom = IsZoom,
                    IsCap = IsCap,
                    HasStraddlePoster = HasStraddlePoster,
                    IsNoLimitOrPotLimit = IsNoLimit || IsPotLimit,
                    PlayersInHandRange = new Range(TableSize, TableSize)
                };
            }
        }

        /// <summary>
        /// Both cash flags are false for tournaments whatever IsLimit or IsNoLimit say.
        /// </summary>
        public LimitInfo LimitInfo
        {
            get
            {
                return new LimitInfo
                {
                    IsTourney = IsTourney,
                    IsLimitCash = IsLimit && !IsTourney,
                    IsNoLimitCash = IsNoLimit && !IsTourney,
                    BuyInInCents = BuyInInCents,
                    BbInCents = BigBlindInCents
                };
            }
        }

        /// <summary>
        /// No-limit is taken to mean neither pot-limit nor limit. Amounts are truncated to cents,
        /// so a 0.25 big blind gives 25. A tournament without TournamentInfo gets a buy-in of 0,
        /// and HasStraddlePoster is left false.
        /// </summary>
        public static TableTelemetryData FromHand(Hand hand)
        {
            return new TableTelemetryData
            {
                IsLimit = hand.IsLimit,
                IsNoLimit = !hand.IsPotLimit && !hand.IsLimit,
                IsPotLimit = hand.IsPotLimit,
                IsCap = hand.IsCap,
                IsOmaha = hand.IsOmaha,
                TableSize = hand.TableSize,
                IsTourney = hand.IsTourney,
                IsZoom = hand.IsZoom,
                BuyInInCents = hand.IsTourney && hand.TournamentInfo != null ? (int)(hand.TournamentInfo.BuyIn * 100) : 0,
                BigBlindInCents = hand.IsTourney ? 0 : (int)(hand.BBAmount * 100),
                Room = hand.Room
            };
        }
    }
}

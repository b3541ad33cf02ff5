/*
 * Copies the game-type flags, table size, big blind, currency and straddle of one hand into a new
 * ReportGameType, which ToString later turns into a label.
 */
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public partial struct ReportGameType
    {
        public bool IsHoldem;
        public bool IsNoLimit;
        public bool IsPotLimit;
        public bool IsLimit;
        public bool IsCash;
        public bool IsTourney;
        public bool IsZoom;
        public bool IsCap;
        public int TableSize;
        public int BBAmount;
        public Currencies Currency;
        public bool HasStraddle;
        public bool IsOmaha;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReportGameType FromReportHandData(ReportHandData data)
        {
            var type = new ReportGameType();
            var tourney = data.IsTourney;

            // No-limit is inferred as neither limit nor pot-limit. Cash is likewise set as the
            // opposite of tourney.
            type.IsNoLimit = !data.IsLimit && !data.IsPotLimit;

            type.IsLimit = data.IsLimit;
            type.IsPotLimit = data.IsPotLimit;

            type.IsCash = !tourney;
            type.IsTourney = tourney;

            type.IsCap = data.IsCap;

            type.IsZoom = data.IsZoom;
            // Hands that started heads-up count as table size 2 whatever the seat count. A
            // 2-player hand at a 6-seat table is therefore printed as HU.
            type.TableSize = data.InitialPlayersCount == 2 ? 2 : data.TableSize;
            type.BBAmount = data.BBAmount;

            type.Currency = data.Currency;
            type.HasStraddle = data.HasStraddle;

            type.IsOmaha = data.IsOmaha;

            return type;
        }
    }
}

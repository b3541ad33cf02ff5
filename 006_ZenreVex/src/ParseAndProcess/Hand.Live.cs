using System.Linq;
using Common;
using JalriVo;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Live;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Hands built from what was captured live at a table.
    /// </summary>
    public partial class Hand
    {
        /// <summary>
        /// The hand as it stands at the start: table, stakes and seated players, the reverse of
        /// HandInfo.ToStartHandLive. Streets are added by the caller, which then processes it.
        /// </summary>
        public static Hand FromStartHandLive(StartHandLive startHand)
        {
            var hero = startHand.Hero;
            var hand = new Hand
            {
                Room = (Rooms)startHand.RoomId,
                TableSize = startHand.TableSize,
                Ante = startHand.Ante,
                BBAmount = startHand.BBAmount,
                SBAmount = startHand.SBAmount,
                Straddle = startHand.Straddle,
                DatePlayed = startHand.Date,
                GameNumber = startHand.GameNumber,
                TableName = startHand.TableName,
                Currency = startHand.Currency.ToCurrencies(),
                IsTourney = startHand.IsTourney,
                IsOmaha = startHand.IsOmaha,
                IsLimit = startHand.IsLimit,
                IsZoom = startHand.IsZoom,
                IsCap = startHand.IsCap,
                IsPotLimit = startHand.IsPotLimit,
                IsLive = true,
                HasHero = hero != null,
                Heroname = hero?.Nickname,
                Players = startHand.Seats.Select(PlayerInHand.FromPlayerInfoLive).ToList()
            };
            hand.GameTypeOption = GameTypeHelper.GetGameTypeOption(hand) ?? GameTypeOption.Unrecognized;

            return hand;
        }

        /// <summary>
        /// The processed hand of a live hand state, with the registered reg helper or, without one,
        /// one that treats every player as a fish.
        /// </summary>
        public static Hand FromHandStateLive(HandStateLive handState)
        {
            var hand = handState.ToHandUnprocessed();
            hand.Process(Workflow.Get<IRegHelper>() ?? new RegHelper_EveryoneFish());

            return hand;
        }
    }
}

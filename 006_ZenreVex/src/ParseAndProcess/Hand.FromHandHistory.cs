using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public partial class Hand
    {
        /// <summary>
        /// Stack sizes in big blinds that cash players buy in for: short, mid and full stack.
        /// </summary>
        private static readonly double[] StackStrategiesInBB = { 20, 50, 100 };

        /// <summary>
        /// Parses a hand history; null when it can't be parsed (the failure is logged).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Hand FromHandHistory(string hh) => FromHandHistory(new StringBuilder(hh), null, null, null);

        /// <summary>
        /// The hand parsed and processed (with iRegHelper, else the registered one, else one that
        /// takes everyone for a fish). Null when no parser takes the text or it can't be parsed;
        /// the failure is logged. A hand that can't be processed throws (HandProcessingException).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Hand FromHandHistory(StringBuilder hh, List<string> strokes, IRegHelper iRegHelper, Rooms? room, bool isDynamic = false, bool isLive = false)
        {
            Hand hand = ParseHandHistory(hh, strokes, room, isDynamic, isLive);
            return hand?.Process(iRegHelper ?? Workflow.Get<IRegHelper>() ?? new RegHelper_EveryoneFish());
        }

        /// <summary>
        /// The hand parsed, not processed yet. The room's parser reads it when it takes the text,
        /// and the hand is then of that room (PokerMaster hands are PokerStars text); otherwise the
        /// parser is found from the text. Null, logged, when no parser takes it or it fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Hand ParseHandHistory(StringBuilder hh, List<string> strokes, Rooms? room, bool isDynamic, bool isLive)
        {
            try
            {
                strokes = strokes ?? hh.GetStrokes();
                // A PartyPoker table's dynamic text has its own parser (PartyPokerParser(true)).
                IHHParser roomParser = room == null ? null : room == Rooms.PartyPoker && isDynamic ? new PartyPokerParser(true) : ParserSelector.GetParserOrNull(room.Value);
                IHHParser parser = roomParser == null ? ParserSelector.GetParser(hh, strokes) : ParserSelector.GetParser(hh, strokes, roomParser);
                HandParseResult parsed = parser?.Parse(hh, strokes);
                if (parsed == null)
                    throw new HandParsingException($"No parser for the hand history (room {room?.ToString() ?? "detected from the text"})", hh.ToString());

                if (parser == roomParser)
                    parsed.Room = room.Value;
                parsed.CheckPlanetConverter();

                var hand = new Hand { ParseResult = parsed, IsDynamic = isDynamic, IsLive = isLive };
                hand.FillFromHandParseResult(parsed);
                hand.Players.ForEach(x => x.IsDealer = x.SeatNmb == hand.ButtonSeatNmb);
                hand.GameTypeOption = GameTypeHelper.GetGameTypeOption(hand) ?? GameTypeOption.Unrecognized;
                return hand;
            }
            catch (Exception ex)
            {
                LogSessions.Main.LogExceptionUnique("in FromHandHistory", ex is HandParsingException ? ex : new HandParsingException("in FromHandHistory", hh?.ToString(), ex));
                return null;
            }
        }

        /// <summary>
        /// A PartyPoker hand as the table shows it while it is played (dynamic), read from the
        /// table window tableHwnd; null when it can't be parsed (the failure is logged).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Hand FromPartyPokerDynamicHhOrCatch(string hh, IRegHelper iRegHelper, IntPtr tableHwnd)
        {
            try
            {
                Hand hand = FromHandHistory(new StringBuilder(hh), null, iRegHelper, Rooms.PartyPoker, isDynamic: true);
                if (hand != null)
                    hand.TableHwnd = tableHwnd;
                return hand;
            }
            catch (Exception ex)
            {
                LogSessions.Main.LogException("in FromPartyPokerDynamicHhOrCatch", ex);
                return null;
            }
        }

        /// <summary>
        /// Sitting-out players who posted no blind take no part in the hand. A hero among them is
        /// kept in HeroPlayerSitOuted, and the hand then has no playing hero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveSitoutedPlayers()
        {
            foreach (PlayerInHand player in Players.Where(x => x.IsSittingOut && !x.PostedAnyBlind).ToList())
            {
                if (player.IsHero)
                {
                    HeroPlayerSitOuted = player;
                    HeroPlayer = null;
                    HasHero = false;
                }

                Players.Remove(player);
            }
        }

        /// <summary>
        /// Fills the blinds and ante the player posted, limited by the stack: the hand's ante, or
        /// what the history says he posted where one player posts it for the table (a big blind
        /// ante).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetInvestmentInHand(PlayerInHand player) => player.FillBlinds(SBAmount, BBAmount, ParseResult?.GetPlayerData(player.Nickname)?.PostedAnte ?? Ante);

        /// <summary>
        /// What the player bet in the hand, blinds and antes with it, less an ante he posted for
        /// the table (a big blind ante): that is dead money in the main pot, which matches no
        /// one's bet.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private double GetTotalBetInHand(PlayerInHand player) => player.InvestmentInHand - AntePostedForTable(player);

        /// <summary>
        /// The ante the player posted for the table (a big blind ante); 0 where each player posts
        /// his own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private double AntePostedForTable(PlayerInHand player) => ParseResult?.GetPlayerData(player.Nickname)?.PostedAnte == null ? 0 : player.PostedAnteAmount;

        /// <summary>
        /// What the player must add to match the biggest bet on the street; 0 when nobody bet more.
        /// The stack is not taken into account.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double AmountToCall(string nickname, Dictionary<string, CurrentActionData> currActionDatas)
        {
            double maxBet = currActionDatas.Values.Max(x => x.BetAmount);
            return Math.Max(0, maxBet - currActionDatas[nickname].BetAmount).RoundDeviation();
        }

        /// <summary>
        /// The standard table size that seats every parsed player: 2, 6, 9 or 10.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int EstimateTableSize(HandParseResult parsedHh)
        {
            int seats = Math.Max(parsedHh.PlayersParseData.Count, parsedHh.PlayersParseData.Select(x => x.SeatNmb).DefaultIfEmpty().Max());
            if (seats <= 2)
                return 2;
            if (seats <= 6)
                return 6;
            return seats <= 9 ? 9 : 10;
        }

        /// <summary>
        /// The stack strategy (in big blinds) closest to the given stack; on a tie the bigger one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private double GetNearestStackStrategyStacksize(double stacksize)
        {
            double nearest = StackStrategiesInBB.OrderBy(x => Math.Abs(x * BBAmount - stacksize)).ThenByDescending(x => x).First();
            return (nearest * BBAmount).RoundDeviation();
        }

        /// <summary>
        /// The first later action in the hand of another player that is not a fold.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ActionInHand GetNextVpipedVillainsAction(ActionInHand action, List<ActionInHand> allActionsInHand)
        {
            for (int i = allActionsInHand.IndexOf(action) + 1; i < allActionsInHand.Count; i++)
            {
                ActionInHand next = allActionsInHand[i];
                if (next.Nickname != action.Nickname && next.Type != ActionTypes.Fold)
                    return next;
            }

            return null;
        }

        /// <summary>
        /// Cuts the hand after lastAction (or before it, when including): the later actions of its
        /// street and all later streets go.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveActionUntil(ActionInHand lastAction, bool including)
        {
            int streetIndex = StreetDatas.FindIndex(x => x.Actions.Contains(lastAction));
            List<ActionInHand> actions = StreetDatas[streetIndex].Actions;
            int firstRemoved = actions.IndexOf(lastAction) + (including ? 0 : 1);
            actions.RemoveRange(firstRemoved, actions.Count - firstRemoved);
            StreetDatas.RemoveRange(streetIndex + 1, StreetDatas.Count - streetIndex - 1);
        }
    }
}

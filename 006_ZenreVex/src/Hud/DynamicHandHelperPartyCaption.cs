/*
 * Turns a PartyPoker table message into a Hand usable like a normal one, or returns null.
 * OnReceived reads a hex window handle from the first header line, takes an optional SITOUT line
 * and drops an optional #Game line, then passes the rest to the hand parser. Hands are accepted
 * only when both first blinds are posted. Accepted hands are then tagged with hero name,
 * sitting-out state and whether the game number is new. All calls run under one lock, which also
 * guards the set of game numbers already seen.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Common;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Главный класс для парсинга динамических рук с PartyPoker
    /// Если ему подать на вход одну из динамических рук,то он вернет либо null, либо Hand
    /// </summary>
    public class DynamicHandHelperPartyCaption : IDynamicHandHelper
    {
        private readonly IHeronameProvider heronameProvider = HeronameProviderFactory.GetHeronameProvider(Rooms.PartyPoker);

        /// <summary>
        /// Serializes OnReceived so concurrent messages never touch parsedBeginHands at the same
        /// time.
        /// </summary>
        private object sync = new object();

        /// <summary>
        /// Game numbers already returned once, used to flag only the first accepted hand of each
        /// game as the startup hand.
        /// </summary>
        private ExpirableHashSet<long> parsedBeginHands = new ExpirableHashSet<long>();

        private IRegHelper regHelper = Workflow.Get<IRegHelper>();

        /// <summary>
        /// Обработка одного полученного сообщения для получения из динамической руки раздачи с дополнительными полями, чтобы к ней можно было обращаться как к обычной. 
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Hand? OnReceived(string msg)
        {
            lock (sync)
            {
                IntPtr tableHwnd = default;

                LogSessions.Hud.LogString("PP Dynamic", msg);

                try
                {
                    Hand? hand;

                    // Messages without a "Dealt to " line are skipped before any parsing, so they
                    // cost nothing and are never logged as errors.
                    if (!msg.Contains("Dealt to "))
                    {
                        return null;
                    }

                    // The handle is hex, so "1A" gives 26; a malformed value throws, is caught
                    // below, and the call returns null.
                    tableHwnd = new IntPtr(Int64.Parse(msg.BetweenFirstAndNext("HANDLE=", "\r\n"), NumberStyles.HexNumber));
                    msg = msg.FromFirstToEnd("\r\n");

                    string sitoutValue = null;
                    if (msg.StartsWith("SITOUT"))
                    {
                        sitoutValue = msg.BetweenFirstAndNext("SITOUT=", "\r\n");
                        msg = msg.FromFirstToEnd("\r\n");
                    }

                    // The #Game line is discarded unread; the hand parser receives only what
                    // follows it.
                    if (msg.StartsWith("#Game"))
                    {
                        msg = msg.FromFirstToEnd("\r\n");
                    }

                    hand = Hand.FromPartyPokerDynamicHhOrCatch(msg, regHelper, tableHwnd);

                    // Hands missing either blind fall through to the final return null without
                    // being logged as errors.
                    if (hand != null && hand.Players.Any(x => x.PostedBigBlindFirst) && hand.Players.Any(x => x.PostedSmallBlindFirst)) //если есть большой и малый блайнды
                    {
                        hand.IsDynamic = true;
                        hand.TableHwnd = tableHwnd;
                        // A hand counts as initial when it has no actions yet on any street.
                        hand.IsInInitialState = !hand.GetAllActions().Any();

                        //Если имя героя не определено в раздаче - берём у провайдера
                        if (hand.Heroname == null)
                        {
                            hand.Heroname = heronameProvider.GetHeroname(
                                hand.Room,
                                hand.Players.Select(x => x.Nickname).ToList());
                        }
                        if (sitoutValue != null)
                        {
                            // The SITOUT value is parsed as hex; seat index i in the loop
                            // corresponds to SeatNmb i + 1.
                            var sitoutBits = Int32.Parse(sitoutValue, NumberStyles.HexNumber);

                            for (int i = 0; i < hand.TableSize; ++i)
                            {
                                if (sitoutBits.GetBits(1, i) > 0)
                                {
                                    // In tournaments, sitting-out players stay in the hand and are
                                    // only flagged.
                                    if (hand.IsTourney)
                                    {
                                        var sitoutPlayer = hand.Players.FirstOrDefault(x => x.SeatNmb == i + 1);
                                        if (sitoutPlayer != null)
                                        {
                                            sitoutPlayer.IsSittingOut = true;
                                        }

                                        continue;
                                    }

                                    var player = hand.Players.FirstOrDefault(x => x.SeatNmb == i + 1);
                                    // In cash games, a seat flagged here is removed only when its
                                    // player has no action on any street.
                                    if (player != null && !hand.StreetDatas.Any(x => x.Actions.Any(y => y.Nickname == player.Nickname)))
                                    {
                                        hand.Players.Remove(player);
                                    }
                                }
                            }
                        }
                        hand.SideSoftware = SideSoftware.PartyCaption;

                        // Later messages for the same game number return hands with
                        // IsStartupDynamicHand left unset.
                        if (!parsedBeginHands.Contains(hand.GameNumber))
                        {
                            hand.IsStartupDynamicHand = true;
                            parsedBeginHands.AddExpirable(hand.GameNumber);
                        }

                        return hand;
                    }
                }
                catch (Exception exc)
                {
                    // Any failure is logged together with msg as it stood at that point, which may
                    // already have its header lines cut off.
                    LogSessions.Hud.LogExceptionUnique("in HandBuilderPartyCaption.OnmsgReceived\n" + msg, exc, null, Level.Error);
                }

                return null;
            }
        }

        /// <summary>
        /// Получение дин. ид. раздачи
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetHandDynamicId(string msg)
        {
            // Returns the first element GetStrokes yields for msg.
            return msg.GetStrokes()[0];
        }
    }
}

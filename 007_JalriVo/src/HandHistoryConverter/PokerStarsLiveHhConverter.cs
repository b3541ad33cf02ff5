/*
 * Turns one recorded live hand into text in the PokerStars hand-history layout and returns it in a
 * StringBuilder. Convert first writes the header, seats, blinds, antes and the hero's hole cards
 * from the StartHandLive. It then walks the action list in order: a deal changes the current
 * street and prints the board, a player action prints one line, and a summary prints returned
 * bets, showdown, collections and the per-seat summary block. Two values carry across that loop:
 * the last board dealt, and the nicknames of players who folded. Amounts use the invariant
 * culture, so the decimal separator does not depend on the machine's locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using JalriVo.Common;
using JalriVo.LiveActions;

namespace JalriVo.HandHistoryConverter
{
    public class PokerStarsLiveHhConverter : ILiveActionHhConverter
    {
        private readonly string tableNamePrefix;

        /// <summary>
        /// tableNamePrefix, when not null, is written before the table name with an underscore.
        /// </summary>
        public PokerStarsLiveHhConverter(string tableNamePrefix)
        {
            this.tableNamePrefix = tableNamePrefix;
        }

        public StringBuilder Convert(LiveHandActions liveHandActions)
        {
            var hhBuilder = new StringBuilder();
            var startHand = liveHandActions.StartHandLive;
            if (startHand == null)
            {
                // Nothing has been written yet, so a hand without a start state produces no
                // partial text.
                throw new InvalidOperationException("First state should be StartHandLive");
            }

            // The date is written with a fixed "yyyy/MM/dd HH:mm:ss" pattern in the invariant
            // culture, for example 2023/01/05 14:03:09.
            hhBuilder.Append($"PokerStars Hand #{startHand.GameNumber}:  Hold'em No Limit ({startHand.Currency.ToSymbol()}{startHand.SBAmount.ToString(CultureInfo.InvariantCulture)}/{startHand.Currency.ToSymbol()}{startHand.BBAmount.ToString(CultureInfo.InvariantCulture)} USD) - {startHand.Date.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)}");
            // When tableNamePrefix is set, the table name gets it and an underscore as a prefix. Seats are
            // stored zero-based, so a dealer at index 2 is printed as Seat #3.
            hhBuilder.Append($"\nTable '{(!(tableNamePrefix is null) ? tableNamePrefix + "_" : null)}{startHand.TableName}' {startHand.TableSize}-max Seat #{startHand.GetDealerSeatNmb() + 1} is the button");
            foreach (var playerSeatInfo in startHand.Seats)
            {
                hhBuilder.Append($"\nSeat {playerSeatInfo.SeatNmb + 1}: {playerSeatInfo.Nickname} ({startHand.Currency.ToSymbol()}{playerSeatInfo.Stacksize.ToString(CultureInfo.InvariantCulture)} in chips)");
            }
            // First throws InvalidOperationException when no seat has posted the small blind; the
            // big blind lookup below behaves the same way.
            var sbplayerSeatInfo = startHand.Seats.First(x => x.PostedSmallBlind);
            hhBuilder.Append($"\n{sbplayerSeatInfo.Nickname}: posts small blind {startHand.Currency.ToSymbol()}{startHand.SBAmount.ToString(CultureInfo.InvariantCulture)}");
            var bbplayerSeatInfo = startHand.Seats.First(x => x.PostedBigBlind);
            hhBuilder.Append($"\n{bbplayerSeatInfo.Nickname}: posts big blind {startHand.Currency.ToSymbol()}{startHand.BBAmount.ToString(CultureInfo.InvariantCulture)}");
            if (startHand.Ante > 0)
            {
                // When Ante is above zero, every seat in Seats gets an ante line for the same
                // amount.
                foreach (var playerSeatInfo in startHand.Seats)
                {
                    hhBuilder.Append($"\n{playerSeatInfo.Nickname}: posts the ante {startHand.Currency.ToSymbol()}{startHand.Ante.ToString(CultureInfo.InvariantCulture)}");
                }
            }
            hhBuilder.Append("\n*** HOLE CARDS ***");
            if (startHand.HasHero)
            {
                // SplitCards inserts the separator before every even index except the first, so
                // "AhKd" becomes "Ah Kd". An empty string gives null, which hits the throw. First
                // also throws if no seat is marked IsHero.
                hhBuilder.Append($"\nDealt to {startHand.Hero.Nickname} [{startHand.Seats.First(x => x.IsHero).PocketCards.SplitCards() ?? throw new InvalidOperationException("Hero don't have known pocket cards")}]");
            }

            var winners = new List<string>();

            // Only a DealLive changes the street; actions before any deal count as preflop.
            Street activeStreet = Street.Preflop;

            string? lastBoard = null;

            foreach (var action in liveHandActions.Actions)
            {
                if (action is DealLive deal)
                {
                    activeStreet = deal.Street;
                    hhBuilder.Append($"\n*** {activeStreet.ToString().ToUpper()} ***");
                    // The flop prints the whole board. The turn prints the flop board and then its
                    // new card. Any other street prints the turn board and then its new card.
                    if (activeStreet == Street.Flop)
                    {
                        hhBuilder.Append($" [{deal.Board.SplitCards()}]");
                    }
                    else if (activeStreet == Street.Turn)
                    {
                        hhBuilder.Append($" [{deal.FlopBoard.SplitCards()}] [{deal.StreetCards}]");
                    }
                    else
                    {
                        hhBuilder.Append($" [{deal.TurnBoard.SplitCards()}] [{deal.StreetCards}]");
                    }
                    // Keeping the board from each deal means the summary shows the board as it
                    // stood at the last deal.
                    lastBoard = deal.Board;
                }
                else if (action is ActionLive live)
                {
                    // The action type's name is lowercased and given an "s", so Call prints as
                    // "calls".
                    hhBuilder.Append($"\n{startHand.GetPlayer(live.SeatNmb).Nickname}: {live.Type.ToString().ToLower()}s");
                    // No amount is printed when it is missing or within 0.0001 of zero, for
                    // example a check.
                    if (live.Amount != null && !live.Amount.Value.IsAlmostZero())
                    {
                        hhBuilder.Append($" {startHand.Currency.ToSymbol()}{live.Amount.Value.ToString(CultureInfo.InvariantCulture)}");
                        if (live.Type == ActionType.Raise)
                        {
                            hhBuilder.Append($" to {startHand.Currency.ToSymbol()}{live.Amount.Value.ToString(CultureInfo.InvariantCulture)}");
                        }
                    }

                    if (live.Type == ActionType.Fold)
                    {
                        // The list named winners collects folders' nicknames; the summary uses it
                        // to mark those seats as folded.
                        winners.Add(startHand.GetNickname(live.SeatNmb));
                    }
                }
                else if (action is SummaryLive summary)
                {
                    // Returned bets are printed before the showdown and collection lines, and only
                    // for seats with a positive ReturnedBet.
                    foreach (var info in summary.SummaryPlayerInfos.Where(x => x.ReturnedBet > 0))
                    {
                        if (info.ReturnedBet!=null && !info.ReturnedBet.Value.IsAlmostZero())
                        {
                            hhBuilder.Append($"\nUncalled bet ({startHand.Currency.ToSymbol()}{info.ReturnedBet.Value.ToString(CultureInfo.InvariantCulture)}) returned to {startHand.GetNickname(info.SeatNmb)}");
                        }
                    }
                    if (summary.HasShowdown)
                    {
                        hhBuilder.Append("\n*** SHOW DOWN ***");

                        foreach (var summaryPlayerInfo in summary.SummaryPlayerInfos.Where(x => x.HasShownCards))
                        {
                             hhBuilder.Append($"\n{startHand.GetNickname(summaryPlayerInfo.SeatNmb)}: shows [{summaryPlayerInfo.ShownCards.SplitCards()}]");
                        }
                    }
                    // A pot within 0.0001 of zero is skipped, so no "collected 0" line appears.
                    foreach (var summaryPlayerInfo in summary.SummaryPlayerInfos.Where(x => x.PotWon.HasValue))
                    {
                        if (!summaryPlayerInfo.PotWon.Value.IsAlmostZero())
                        {
                            hhBuilder.Append($"\n{startHand.GetNickname(summaryPlayerInfo.SeatNmb)} collected {startHand.Currency.ToSymbol()}{summaryPlayerInfo.PotWon.Value.ToString(CultureInfo.InvariantCulture)} from pot");
                        }
                    }

                    hhBuilder.Append("\n*** SUMMARY ***");
                    // Rake is always written as zero.
                    hhBuilder.Append($"\nTotal pot {startHand.Currency.ToSymbol()}{summary.FinalPot.ToString(CultureInfo.InvariantCulture)} | Rake {startHand.Currency.ToSymbol()}0");

                    // lastBoard stays null when no deal happened, and then the board line is left
                    // out.
                    if (lastBoard != null)
                    {
                        hhBuilder.Append($"\nBoard [{lastBoard.SplitCards()}]");
                    }

                    SummaryPlayerInfoLive? playerInfo = null;
                    foreach (var playerSeatInfo in startHand.Seats)
                    {
                        hhBuilder.Append($"\nSeat {playerSeatInfo.SeatNmb + 1}:");
                        // FindPlayerInfo can give null; such a seat falls through to the fold
                        // check.
                        playerInfo = summary.FindPlayerInfo(playerSeatInfo.SeatNmb);

                        // A seat that showed cards is reported as showed, with "and won" if it has
                        // a pot. Otherwise a seat with a pot is reported as collected, and
                        // otherwise a seat that folded gets "folded". Any other seat keeps only
                        // its "Seat n:" text.
                        if (playerInfo != null && playerInfo.HasShownCards)
                        {
                            hhBuilder.Append($" {playerSeatInfo.Nickname} showed [{playerInfo.ShownCards.SplitCards()}]");
                            if (playerInfo.PotWon.HasValue)
                            {
                                hhBuilder.Append($" and won ({startHand.Currency.ToSymbol()}{playerInfo.PotWon.Value.ToString(CultureInfo.InvariantCulture)})");
                            }
                        }
                        else if (playerInfo != null && playerInfo.PotWon.HasValue)
                        {
                            hhBuilder.Append($" {playerSeatInfo.Nickname} collected ({startHand.Currency.ToSymbol()}{playerInfo.PotWon.Value.ToString(CultureInfo.InvariantCulture)})");
                        }
                        else
                        {
                            if (winners.Contains(playerSeatInfo.Nickname))
                            {
                                hhBuilder.Append($" {playerSeatInfo.Nickname} folded");
                            }
                        }
                    }
                }
            }

            // If no SummaryLive action appears, the text has no summary section.
            return hhBuilder;
        }
    }
}

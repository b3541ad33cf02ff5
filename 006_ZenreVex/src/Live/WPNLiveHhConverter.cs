/*
 * Builds a text hand history close to the Hand-based converter's layout, but from a live action
 * feed. The header and hole-card lines come from StartHandLive. The Actions list is then replayed
 * in order: a DealLive opens a street, an ActionLive becomes a player action line, and a
 * SummaryLive writes returned bets, pot, board and per-seat results. finalBoard carries the most
 * recent deal's board forward to the summary. Nicknames for actions and returned bets are looked
 * up by seat number through the start-hand data, and the StringBuilder itself is returned to the
 * caller.
 */
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Common;
using ZenreVex.Common;
using JalriVo;
using JalriVo.HandHistoryConverter;
using JalriVo.LiveActions;

namespace ZenreVex.Live
{
    public class WPNLiveHhConverter : ILiveActionHhConverter
    {
        /// <summary>
        /// Placed directly before the table name in the Game ID line with no space between them.
        /// </summary>
        private readonly string _currencySymbol;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringBuilder Convert(LiveHandActions liveHandActions)
        {
            var sb = new StringBuilder();
            var startHand = liveHandActions.StartHandLive;

            sb.AppendLine(string.Format("Game started at: {0}", startHand.Date.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)));
            // The Hold'em or Omaha label here follows startHand.IsOmaha.
            sb.AppendLine(string.Format("Game ID: {0} {1}/{2} {3}{4} ({5}) {6}-max", startHand.GameNumber, startHand.SBAmount.ToStringInv(), startHand.BBAmount.ToStringInv(), _currencySymbol, startHand.TableName, startHand.IsOmaha ? "Omaha" : "Hold'em", startHand.TableSize));
            sb.AppendLine(string.Format("Seat {0} is the button", startHand.GetDealerSeatNmb()));
            foreach (var player in startHand.Seats)
            {
                sb.AppendLine(string.Format("Seat {0}: {1} ({2}).", player.SeatNmb, player.Nickname, player.Stacksize.ToStringInv()));
            }
            if (startHand.Ante > 0)
            {
                foreach (var player in startHand.Seats)
                {
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Player {0} ante ({1})", player.Nickname, startHand.Ante));
                }
            }
            sb.AppendLine(string.Format("Player {0} has small blind ({1})", startHand.GetSmallBlind().Nickname, startHand.SBAmount.ToStringInv()));
            sb.AppendLine(string.Format("Player {0} has big blind ({1})", startHand.GetBigBlind().Nickname, startHand.BBAmount.ToStringInv()));
            if (startHand.HasStraddle)
            {
                sb.AppendLine(string.Format("Player {0} straddle ({1})", startHand.GetStraddlePoster().Nickname, startHand.Straddle.ToStringInv()));
            }

            // Hole cards are plain two-character slices of the PocketCards string, so "AhJs"
            // prints "Ah" and "Js". The card count follows liveHandActions.IsOmaha, and an Omaha
            // hand needs at least eight characters or Substring throws
            // ArgumentOutOfRangeException.
            foreach (var player in startHand.Seats)
            {
                if (player.IsHero && player.PocketCards != null)
                {
                    sb.AppendLine(string.Format("Player {0} received card: [{1}]", player.Nickname, player.PocketCards.Substring(0, 2)));
                    sb.AppendLine(string.Format("Player {0} received card: [{1}]", player.Nickname, player.PocketCards.Substring(2, 2)));
                    if (liveHandActions.IsOmaha)
                    {
                        sb.AppendLine(string.Format("Player {0} received card: [{1}]", player.Nickname, player.PocketCards.Substring(4, 2)));
                        sb.AppendLine(string.Format("Player {0} received card: [{1}]", player.Nickname, player.PocketCards.Substring(6, 2)));
                    }
                }
                else
                {
                    sb.AppendLine(string.Format("Player {0} received a card.", player.Nickname));
                    sb.AppendLine(string.Format("Player {0} received a card.", player.Nickname));
                    if (liveHandActions.IsOmaha)
                    {
                        sb.AppendLine(string.Format("Player {0} received a card.", player.Nickname));
                        sb.AppendLine(string.Format("Player {0} received a card.", player.Nickname));
                    }
                }
            }

            // Updated by each DealLive; the value left after the loop is not read.
            var currentStreet = Street.Preflop;
            string finalBoard = null;
            foreach (var action in liveHandActions.Actions)
            {
                // Items are dispatched by runtime type, and any item that is not DealLive,
                // ActionLive or SummaryLive adds nothing.
                if (action is DealLive)
                {
                    var deal = (DealLive)action;
                    
                    currentStreet = deal.Street;
                    var actionLine = string.Format("*** {0} ***", currentStreet.ToString().ToUpper());

                    // A flop header prints the whole board, and a turn prints FlopBoard plus
                    // StreetCards. Every other street takes the river form with TurnBoard, so a
                    // deal on some other street would also print that way.
                    if (currentStreet == Street.Flop)
                        actionLine += string.Format(": [{0}]", deal.Board.SplitCards(" "));
                    else if (currentStreet == Street.Turn)
                        actionLine += string.Format(": [{0}] [{1}]", deal.FlopBoard.SplitCards(" "), deal.StreetCards);
                    else
                        actionLine += string.Format(": [{0}] [{1}]", deal.TurnBoard.SplitCards(" "), deal.StreetCards);

                    sb.AppendLine(actionLine);
                    // Each deal overwrites this, so the summary shows the board of the last deal
                    // before it, or no Board line if no deal came first.
                    finalBoard = deal.Board;
                }
                else if (action is JalriVo.ActionLive)
                {
                    var actionAction = (JalriVo.ActionLive)action;
                    // The nickname comes from the seat number via startHand. The verb is the
                    // lower-cased type name plus "s", so Raise prints "raises".
                    var actionLine = string.Format("Player {0} {1}s", startHand.GetNickname(actionAction.SeatNmb), actionAction.Type.ToString().ToLower());

                    // A null or almost-zero Amount prints no figure. A raise prints
                    // RaiseAmountDifference, whose .Value throws InvalidOperationException if it
                    // is null.
                    if (actionAction.Amount != null && actionAction.Amount.Value.IsAlmostZero() == false)
                        actionLine += string.Format(" ({0})", actionAction.Type == ActionType.Raise ? actionAction.RaiseAmountDifference.Value.ToStringInv() : actionAction.Amount.Value.ToStringInv());

                    sb.AppendLine(actionLine);
                }
                else if (action is SummaryLive)
                {
                    var summary = (SummaryLive)action;

                    // ReturnedBet is nullable, and the lifted comparison "> 0" is false for null,
                    // so seats without a value are skipped.
                    foreach (var player in summary.SummaryPlayerInfos.Where(x => x.ReturnedBet > 0))
                    {
                        if (player.ReturnedBet.HasValue && !player.ReturnedBet.Value.IsAlmostZero())
                            sb.AppendLine("Uncalled bet (" + player.ReturnedBet.Value.ToString(CultureInfo.InvariantCulture) + ") returned to " + startHand.GetNickname(player.SeatNmb));
                    }

                    // These lines are written each time a SummaryLive is met. With no summary
                    // item, the output goes straight from the last action to the end-time line.
                    sb.AppendLine("------ Summary ------");
                    sb.AppendLine(string.Format("Pot: {0}. Rake 0", summary.FinalPot.ToStringInv()));

                    if (finalBoard != null)
                        sb.AppendLine(string.Format("Board: [{0}]", finalBoard.SplitCards(" ")));

                    foreach (var player in startHand.Seats)
                    {
                        var playerCardsString = string.Empty;
                        // When no summary entry matches the seat, summaryInfo is null and Collects
                        // prints 0.
                        var summaryInfo = summary.FindPlayerInfo(player.SeatNmb);

                        if (player.IsHero)
                            playerCardsString += "*";

                        if (player.PocketCards != null)
                            playerCardsString += string.Format("Player {0} shows: [{1}].", player.Nickname, player.PocketCards.SplitCards(" "));
                        else
                            playerCardsString += string.Format("Player {0} doesn't show cards.", player.Nickname);

                        // Bets and Wins are literal zeros, and only Collects is taken from the
                        // summary's PotWon.
                        playerCardsString += string.Format(CultureInfo.InvariantCulture, " Bets: 0. Collects: {0}. Wins: 0", summaryInfo?.PotWon ?? 0);

                        sb.AppendLine(playerCardsString);
                    }
                }
            }

            // Written unconditionally, even without a summary, and it repeats the start date.
            sb.AppendLine(string.Format("Game ended at: {0}", startHand.Date.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)));

            return sb;
        }
    }
}

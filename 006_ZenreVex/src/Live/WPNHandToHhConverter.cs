/*
 * Renders one parsed Hand as a plain-text hand history. The header comes first, with start time,
 * game ID, button, seats, antes, blinds and an optional straddle, followed by hole-card deal
 * lines. Each street then gets a section with its board and actions, and complete hands end with
 * returned bets and a per-player summary. Everything is appended in order to a single
 * StringBuilder inside Convert. The only value carried between sections is the last street's board
 * string, which the summary's Board line reuses.
 */
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    public class WPNHandToHhConverter : IHandToHhConverter
    {
        /// <summary>
        /// Written directly in front of the table name in the Game ID line with no separator, so a
        /// symbol "$" and table "T1" print as "$T1".
        /// </summary>
        private readonly string _currencySymbol;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Convert(Hand a)
        {
            var sb = new StringBuilder();
            var lastStreetCards = (string) null;
            
            sb.AppendLine(string.Format("Game started at: {0}", a.DatePlayed.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)));
            sb.AppendLine(string.Format("Game ID: {0} {1}/{2} {3}{4} ({5}) {6}-max", a.GameNumber, a.SBAmount.ToStringInv(), a.BBAmount.ToStringInv(), _currencySymbol, a.TableName, a.IsOmaha ? "Omaha" : "Hold'em", a.TableSize));
            sb.AppendLine(string.Format("Seat {0} is the button", a.GetDealer().SeatNmb));
            foreach (var player in a.Players)
            {
                sb.AppendLine(string.Format("Seat {0}: {1} ({2}).", player.SeatNmb, player.Nickname, player.InitialStacksize.ToStringInv()));
            }
            // When there is an ante, every seated player gets an ante line with the same amount,
            // formatted with the invariant culture.
            if (a.Ante > 0)
            {
                foreach (var player in a.Players)
                {
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Player {0} ante ({1})", player.Nickname, a.Ante));
                }
            }
            sb.AppendLine(string.Format("Player {0} has small blind ({1})", a.GetSmallBlindPlayer().Nickname, a.SBAmount.ToStringInv()));
            sb.AppendLine(string.Format("Player {0} has big blind ({1})", a.GetBigBlindPlayer().Nickname, a.BBAmount.ToStringInv()));
            if (a.HasStraddle)
            {
                sb.AppendLine(string.Format("Player {0} straddle ({1})", a.GetStraddlePlayer().Nickname, a.Straddle.ToStringInv()));
            }

            // The hero's known cards are printed one per line by slicing AbbreviationAhJs into
            // two-character pieces, so "AhJs" gives "Ah" then "Js". Omaha needs eight characters,
            // and a shorter string makes Substring throw ArgumentOutOfRangeException. Every other
            // player gets two or four hidden "received a card" lines instead.
            foreach (var player in a.Players)
            {
                if (player.IsHero && player.PocketCards != null)
                {
                    sb.AppendLine(string.Format("Player {0} received card: [{1}]", player.Nickname, player.PocketCards?.AbbreviationAhJs.Substring(0, 2)));
                    sb.AppendLine(string.Format("Player {0} received card: [{1}]", player.Nickname, player.PocketCards?.AbbreviationAhJs.Substring(2, 2)));
                    if (a.IsOmaha)
                    {
                        sb.AppendLine(string.Format("Player {0} received card: [{1}]", player.Nickname, player.PocketCards?.AbbreviationAhJs.Substring(4, 2)));
                        sb.AppendLine(string.Format("Player {0} received card: [{1}]", player.Nickname, player.PocketCards?.AbbreviationAhJs.Substring(6, 2)));
                    }
                }
                else
                {
                    sb.AppendLine(string.Format("Player {0} received a card.", player.Nickname));
                    sb.AppendLine(string.Format("Player {0} received a card.", player.Nickname));
                    if (a.IsOmaha)
                    {
                        sb.AppendLine(string.Format("Player {0} received a card.", player.Nickname));
                        sb.AppendLine(string.Format("Player {0} received a card.", player.Nickname));
                    }
                }
            }

            // Overwritten on every street iteration; the value left after the loop is not read.
            var currentStreet = Streets.Preflop;
            foreach (var streetData in a.StreetDatas)
            {
                currentStreet = streetData.Street;
                var actionLine = string.Format("*** {0} ***", currentStreet.ToString().ToUpper());

                // A flop header lists all board cards, while turn and river list the previous
                // street's cards and then BoardStreetCard in a separate bracket. Any other street,
                // such as preflop, gets no board suffix.
                if (currentStreet == Streets.Flop)
                    actionLine += string.Format(": [{0}]", streetData.BoardCards.ToCardsString().SplitCards(" "));
                else if (currentStreet == Streets.Turn)
                    actionLine += string.Format(": [{0}] [{1}]", streetData.BoardCards.FlopCards().ToCardsString().SplitCards(" "), streetData.BoardStreetCard);
                else if (currentStreet == Streets.River)
                    actionLine += string.Format(": [{0}] [{1}]", streetData.BoardCards.TurnCards().ToCardsString().SplitCards(" "), streetData.BoardStreetCard);

                sb.AppendLine(actionLine);
                // Reassigned on each street, so after the loop it holds the board of the last
                // street dealt. The null-conditional leaves it null when BoardCards is null, which
                // suppresses the summary's Board line.
                lastStreetCards = streetData.BoardCards?.ToCardsString();

                foreach (var actionInHand in streetData.Actions)
                {
                    // The verb is the enum name lower-cased with an "s" added, so Raise becomes
                    // "raises" and Call becomes "calls".
                    var actionTypeLine = string.Format("Player {0} {1}s", actionInHand.Nickname, actionInHand.Type.ToString().ToLower());
                    // An amount is printed only when it is not almost zero. Raises print
                    // AmountInvestedByAction, while every other action type prints Amount.
                    if (!actionInHand.Amount.IsAlmostZero())
                        actionTypeLine += string.Format(" ({0})", actionInHand.Type == ActionTypes.Raise ? actionInHand.AmountInvestedByAction.ToStringInv() : actionInHand.Amount.ToStringInv());
                    sb.AppendLine(actionTypeLine);
                }
            }

            // Partial hands stop after the street actions, with no returned-bet, summary or
            // end-time lines.
            if (a.IsPartial == false)
            {
                foreach (var player in a.Players.Where(x => x.ReturnedBet > 0))
                {
                    if (!player.ReturnedBet.IsAlmostZero())
                        sb.AppendLine("Uncalled bet (" + player.ReturnedBet.ToString(CultureInfo.InvariantCulture) + ") returned to " + player.Nickname);
                }

                sb.AppendLine("------ Summary ------");
                sb.AppendLine(string.Format("Pot: {0}. Rake 0", a.FinalPotSize.ToStringInv()));

                if (lastStreetCards != null)
                    sb.AppendLine(string.Format("Board: [{0}]", lastStreetCards.SplitCards(" ")));

                // Each player gets one summary line, and the hero's line is prefixed with "*", as
                // in "*Player X shows: [...]. Bets: ...". Bets, Collects and Wins come from
                // InvestmentInHand, PotWonAtSd and AmountWonInHand.
                foreach (var player in a.Players)
                {   
                    var playerCardsString = string.Empty;

                    if (player.IsHero)
                        playerCardsString += "*";

                    if (player.PocketCards != null)
                        playerCardsString += string.Format("Player {0} shows: [{1}].", player.Nickname, player.PocketCards?.AbbreviationAhJs.SplitCards(" "));
                    else
                        playerCardsString += string.Format("Player {0} doesn't show cards.", player.Nickname);

                    playerCardsString += string.Format(CultureInfo.InvariantCulture, " Bets: {0}. Collects: {1}. Wins: {2}", player.InvestmentInHand, player.PotWonAtSd, player.AmountWonInHand);

                    sb.AppendLine(playerCardsString);
                }

                // The end time repeats DatePlayed, so it always matches the start line.
                sb.AppendLine(string.Format("Game ended at: {0}", a.DatePlayed.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)));
            }

            return sb.ToString();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// PartyPoker hand histories:
    /// <code>
    /// #Game No : 17654321098
    /// ***** Hand History for Game 17654321098 *****
    /// $0.05/$0.10 USD NL Texas Hold'em - Friday, March 16, 20:30:24 EDT 2018
    /// Table Athens (Real Money)
    /// ...
    /// Player1 wins $1.43 USD from the main pot
    /// </code>
    /// a tournament's game line is "NL Texas Hold'em $10 USD Buy-in Trny:123456789 Level:3
    /// Blinds-Antes(25/50 -5) - date" and its table "Table Name (123456789), Table 1 (Real Money)".
    /// The pots won hold an uncalled bet, which Hand.Process takes off.
    /// </summary>
    public class PartyPokerParser : PartyPacificParser
    {
        private const string HandStart = "***** Hand History for Game ";

        /// <summary>
        /// The text is the hand as its table shows it while it is played (Hand.FromHandHistory of a
        /// dynamic PartyPoker hand): DynamicHandHelperPartyCaption hands it on without its
        /// "#Game No" line, which every hand of a history file begins with.
        /// </summary>
        private readonly bool isDynamic;

        public PartyPokerParser(bool isDynamic)
        {
            this.isDynamic = isDynamic;
        }

        public override bool CanParse(StringBuilder hh, IList<string> strokes)
        {
            List<string> first = Lines(strokes).Take(2).ToList();
            if (first.Count == 0)
                return false;
            if (isDynamic && first[0].StartsWith(HandStart))
                return true;
            return first.Count == 2 && first[0].StartsWith("#Game No") && first[1].StartsWith(HandStart);
        }

        protected override bool IsHandStart(string stroke)
        {
            return stroke.StartsWith(HandStart);
        }

        protected override void ReadGame(string stroke, HandParseResult result)
        {
            int dateStart = stroke.LastIndexOf(" - ", StringComparison.Ordinal);
            string game = dateStart == -1 ? stroke : stroke.Substring(0, dateStart);
            ReadGameKind(game, result);
            result.IsTourney = game.Contains("Trny:");
            if (result.IsTourney == true)
            {
                ReadTournament(game, result);
                int blinds = game.IndexOf("Blinds", StringComparison.Ordinal);
                ReadBlinds(new StringReader(game).SkipTo(Math.Max(0, blinds)).SkipAfter('('), result);
            }
            else
            {
                result.Currency = RoomTextHelper.ReadCurrency(game);
                ReadBlinds(new StringReader(game), result);
            }

            // "Friday, March 16, 20:30:24 EDT 2018": weekday, month, day, time, zone, year.
            string[] words = dateStart == -1 ? new string[0] : stroke.Substring(dateStart + 3).Replace(",", "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length >= 5 && DateTime.TryParseExact($"{words[1]} {words[2]} {words[words.Length - 1]} {words[3]}", "MMMM d yyyy H:mm:ss",
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                result.DatePlayed = date;
        }

        /// <summary> "... $10 USD Buy-in Trny:123456789 ...". </summary>
        private static void ReadTournament(string game, HandParseResult result)
        {
            TournamentInfoParsed info = result.TournamentInfo;
            info.TournamentId = new StringReader(game).SkipAfter("Trny:").ReadLongFromCurrent();
            int buyInEnd = game.IndexOf(" Buy-in", StringComparison.Ordinal);
            if (buyInEnd == -1)
                return;
            string beforeBuyIn = game.Substring(0, buyInEnd);
            info.Currency = RoomTextHelper.ReadCurrency(beforeBuyIn);
            int amountStart = beforeBuyIn.LastIndexOfAny(new[] { '$', '€', '£' });
            info.BuyIn = new StringReader(beforeBuyIn).SkipTo(amountStart != -1 ? amountStart : beforeBuyIn.LastIndexOf(' ') + 1).ReadDouble();
        }

        /// <summary> "Table Athens (Real Money)"; a tournament's "Table ... (123456789), Table 1 (Real Money)". </summary>
        protected override void ReadTable(string stroke, HandParseResult result)
        {
            int end = stroke.LastIndexOf(" (", StringComparison.Ordinal);
            result.TableName = (end == -1 ? stroke : stroke.Substring(0, end)).Substring(Math.Min(stroke.Length, "Table ".Length)).Trim();
            int tableNumber = stroke.LastIndexOf(", Table ", StringComparison.Ordinal);
            if (result.IsTourney == true && tableNumber != -1)
            {
                result.TableNumber = new StringReader(stroke).SkipTo(tableNumber + ", Table ".Length).ReadIntFromCurrent();
                string name = stroke.Substring(0, tableNumber);
                result.TournamentInfo.UniqueTournamentName = name.Substring("Table ".Length, Math.Max(name.LastIndexOf('('), "Table ".Length) - "Table ".Length).Trim();
            }
            if (stroke.Contains("(Play Money)"))
                result.Currency = Currencies.PlayMoney;
        }

        /// <summary> "Player1 wins $1.43 USD from the main pot ...". </summary>
        protected override void ReadPotWon(StringReader line, PlayerParsedData player)
        {
            if (line.Next("wins "))
                Collect(player, line.ReadDouble());
        }
    }
}

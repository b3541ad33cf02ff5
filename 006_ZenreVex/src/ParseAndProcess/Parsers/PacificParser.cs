using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// 888poker (Pacific) hand histories:
    /// <code>
    /// #Game No : 1234567890
    /// ***** 888poker Hand History for Game 1234567890 *****
    /// $0.05/$0.10 Blinds No Limit Holdem - *** 16 03 2018 20:30:24
    /// Table Athens 6 Max (Real Money)
    /// ...
    /// ** Summary **
    /// Player1 collected [ $1.43 ]
    /// </code>
    /// a tournament's table line is "Tournament #123456 $10 + $1 - Table #1 9 Max (Real Money)".
    /// The skins write their own name in the second line.
    /// </summary>
    public class PacificParser : PartyPacificParser
    {
        public override bool CanParse(StringBuilder hh, IList<string> strokes)
        {
            return strokes.Take(3).Any(IsHandStart);
        }

        /// <summary> "***** 888poker Hand History for Game N *****" (PartyPoker's names no skin). </summary>
        protected override bool IsHandStart(string stroke)
        {
            stroke = stroke.TrimStart('\uFEFF', ' ');
            return stroke.StartsWith("***** ") && !stroke.StartsWith("***** Hand History") && stroke.Contains(" Hand History for Game ");
        }

        protected override void ReadGame(string stroke, HandParseResult result)
        {
            int dateStart = stroke.LastIndexOf(" - ", StringComparison.Ordinal);
            string game = dateStart == -1 ? stroke : stroke.Substring(0, dateStart);
            ReadGameKind(game, result);
            int blinds = game.IndexOf(" Blinds", StringComparison.Ordinal);
            result.Currency = RoomTextHelper.ReadCurrency(blinds == -1 ? game : game.Substring(0, blinds));
            ReadBlinds(new StringReader(game), result);
            if (dateStart != -1)
                result.DatePlayed = new StringReader(stroke).SkipTo(dateStart + 3).SkipAfter("*** ").ReadDateTime("dd MM yyyy HH:mm:ss");
        }

        /// <summary> "Table Athens 6 Max (Real Money)" or "Tournament #123456 $10 + $1 - Table #1 9 Max (Real Money)". </summary>
        protected override void ReadTable(string stroke, HandParseResult result)
        {
            int max = stroke.IndexOf(" Max", StringComparison.Ordinal);
            int end = max != -1 ? stroke.LastIndexOf(' ', max - 1) : stroke.LastIndexOf(" (", StringComparison.Ordinal);
            if (max != -1)
                result.TableSize = new StringReader(stroke).SkipTo(end + 1).ReadIntFromCurrent();
            string table = end == -1 ? stroke : stroke.Substring(0, end);

            result.IsTourney = stroke.StartsWith("Tournament #");
            int tableStart = table.LastIndexOf("Table ", StringComparison.Ordinal);
            result.TableName = tableStart == -1 ? table : table.Substring(tableStart + "Table ".Length);
            if (result.IsTourney == true)
            {
                ReadTournament(table.Substring(0, Math.Max(0, tableStart)), result);
                result.TableNumber = new StringReader(result.TableName).ReadInt();
            }
            if (stroke.Contains("(Play Money)"))
                result.Currency = Currencies.PlayMoney;
        }

        /// <summary> "Tournament #123456 $10 + $1 - ": the fee comes last. </summary>
        private static void ReadTournament(string text, HandParseResult result)
        {
            TournamentInfoParsed info = result.TournamentInfo;
            var reader = new StringReader(text).SkipAfter('#');
            info.TournamentId = reader.ReadLongFromCurrent();
            RoomTextHelper.ReadBuyIn((reader.ReadToEnd() ?? "").Split('+'), info, x => new StringReader(x).ReadDouble());
        }

        /// <summary> "Player1 collected [ $1.43 ]". </summary>
        protected override void ReadPotWon(StringReader line, PlayerParsedData player)
        {
            if (line.Next("collected "))
                Collect(player, line.SkipAfter('[').ReadDouble());
        }
    }
}

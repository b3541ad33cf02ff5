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
    /// Winamax hand histories: Hold'em and Omaha, cash (Go Fast too) and tournaments.
    /// <code>
    /// Winamax Poker - CashGame - HandId: #18567765-1089-1521232224 - Holdem no limit (0.01€/0.02€) - 2018/03/16 20:30:24 UTC
    /// Table: 'Colorado 05' 6-max (real money) Seat #3 is the button
    /// Seat 1: Player1 (2.14€)
    /// *** ANTE/BLINDS ***
    /// Player5 posts small blind 0.01€
    /// Dealt to Hero [Ah Kd]
    /// *** PRE-FLOP ***
    /// Hero raises 0.04€ to 0.06€
    /// *** FLOP *** [7c 8d 2s]
    /// Player1 collected 0.31€ from pot
    /// *** SUMMARY ***
    /// </code>
    /// A tournament's header is "Winamax Poker - Tournament "Name" buyIn: 0.90€ + 0.10€ level: 3 -
    /// HandId: ... - Holdem no limit (10/40/80) - date" (ante, small and big blind) and its table
    /// 'Name(tournament id)#table number'. Raises are written as the total they reach, calls and
    /// bets as what they add. The pots collected hold an uncalled bet, and a small blind posted out
    /// of its turn is counted in the poster's raise: Hand.Process takes both off.
    /// </summary>
    public class WinamaxParser : HandHistoryParser
    {
        private static readonly string[] StreetNames = { "FLOP", "TURN", "RIVER" };

        public override bool CanParse(StringBuilder hh, IList<string> strokes)
        {
            string first = Lines(strokes).FirstOrDefault();
            return first != null && first.StartsWith("Winamax Poker - ") && first.Contains("HandId: #");
        }

        protected override void ParseHand(StrokesReader reader, HandParseResult result)
        {
            ReadHeader(reader.Current.Stroke, result);
            ReadTable(reader.Next(), result);
            foreach (StringReader seat in reader.NextStartedWith("Seat "))
                result.PlayersParseData.Add(new PlayerSeatReader().ReadPlayerOnSeat(seat, true));
            reader.BindPlayers(result.PlayersParseData);

            bool isSummary = false;
            foreach (StringReader line in reader.NextStrokesUntilEnd())
            {
                string stroke = line.Stroke;
                if (stroke.StartsWith("*** "))
                {
                    isSummary |= stroke.StartsWith("*** SUMMARY");
                    ReadStreet(stroke, result);
                }
                else if (isSummary)
                {
                    if (stroke.StartsWith("Total pot") && stroke.Contains("Rake "))
                        line.ReadRakeAfter("Rake ");
                }
                else if (stroke.StartsWith("Dealt to ") && stroke.Contains("["))
                    line.Skip("Dealt to ".Length).ReadHeroPlayer(reader.PlayersSorted).PocketCards = ReadPocketCards(line);
                else
                {
                    PlayerParsedData player = line.ReadPlayer(reader.PlayersSorted);
                    if (player != null && line.Next(' '))
                        ReadPlayerLine(line.Skip(1), player, result);
                }
            }
        }

        /// <summary>
        /// The hand number is the table's (or tournament's) number and the hand's number at it,
        /// "#18567765-1089-1521232224"; the two make one number.
        /// </summary>
        private static void ReadHeader(string stroke, HandParseResult result)
        {
            var handId = new StringReader(stroke).SkipAfter("HandId: #");
            long table = handId.ReadLongFromCurrent() ?? 0;
            long hand = handId.Skip(1).ReadLongFromCurrent() ?? 0;
            result.GameNumber = unchecked(table * 10000000 + hand);

            result.IsTourney = stroke.Contains(" - Tournament \"") || stroke.Contains(" - Sit&Go ");
            result.IsZoom = stroke.Contains(" - Go Fast ");
            if (result.IsTourney == true)
            {
                // "buyIn: 0.90€ + 0.10€ level: 3"
                string buyIn = new StringReader(stroke).SkipAfter("buyIn:").ReadUntil(" level:") ?? "";
                RoomTextHelper.ReadBuyIn(buyIn.Split('+'), result.TournamentInfo, x => new StringReader(x).ReadDouble());
                result.TournamentInfo.UniqueTournamentName = new StringReader(stroke).SkipAfter('"').ReadUntil('"');
            }

            int gameStart = stroke.IndexOf(" - ", stroke.IndexOf("HandId: #", StringComparison.Ordinal), StringComparison.Ordinal) + 3;
            int stakesStart = stroke.IndexOf('(', gameStart);
            string game = stroke.Substring(gameStart, stakesStart - gameStart);
            result.IsOmaha = game.StartsWith("Omaha");
            result.IsPotLimit = game.Contains("pot limit");
            result.IsLimit = !result.IsPotLimit.Value && !game.Contains("no limit") && game.Contains("limit");

            // "(0.01€/0.02€)", or "(10/40/80)" with the ante first: the last two are the blinds.
            string stakes = stroke.Substring(stakesStart + 1, stroke.IndexOf(')', stakesStart) - stakesStart - 1);
            result.Currency = RoomTextHelper.ReadCurrency(stakes);
            List<double> blinds = stakes.Split('/').Select(x => new StringReader(x).ReadDouble()).ToList();
            SetBlinds(result, blinds[blinds.Count - 2], blinds[blinds.Count - 1]);

            result.DatePlayed = new StringReader(stroke).SkipTo(stroke.LastIndexOf(" - ", StringComparison.Ordinal) + 3).ReadDateTime("yyyy/MM/dd H:mm:ss");
        }

        /// <summary>
        /// "Table: 'Colorado 05' 6-max (real money) Seat #3 is the button"; a tournament's table is
        /// 'Name(tournament id)#table number'.
        /// </summary>
        private static void ReadTable(StringReader table, HandParseResult result)
        {
            string stroke = table.Stroke;
            ReadQuotedTable(table, stroke.LastIndexOf('\''), result);
            if (stroke.Contains("(play money)"))
                result.Currency = Currencies.PlayMoney;

            string name = result.TableName;
            int idStart = name.LastIndexOf('(');
            if (result.IsTourney == true && idStart != -1)
            {
                result.TournamentInfo.TournamentId = new StringReader(name).SkipTo(idStart + 1).ReadLongFromCurrent();
                if (name.LastIndexOf('#') > idStart)
                    result.TableNumber = new StringReader(name).SkipTo(name.LastIndexOf('#') + 1).ReadIntFromCurrent();
            }
        }

        /// <summary>
        /// "*** PRE-FLOP ***", "*** FLOP *** [7c 8d 2s]", "*** TURN *** [7c 8d 2s][Qh]"...
        /// </summary>
        private static void ReadStreet(string stroke, HandParseResult result)
        {
            string name = stroke.Substring(4);
            int index = Array.FindIndex(StreetNames, x => name.StartsWith(x + " "));
            if (name.StartsWith("PRE-FLOP"))
                StartStreet(result, Streets.Preflop, null);
            else if (index != -1)
                StartStreet(result, Streets.Flop + index, ReadAllBracketedCards(stroke));
        }

        /// <summary>
        /// "Alice " then a post, an action, shown cards or the pot collected.
        /// </summary>
        private static void ReadPlayerLine(StringReader line, PlayerParsedData player, HandParseResult result)
        {
            string rest = line.Stroke.Substring(line.Index);
            if (rest.StartsWith("posts "))
            {
                double posted = line.ReadDouble();
                if (rest.StartsWith("posts small blind") || rest.StartsWith("posts big blind"))
                    PostBlind(result, player, rest.StartsWith("posts big blind"));
                else if (rest.StartsWith("posts ante"))
                    PostAnte(result, player, posted);
                else if (rest.StartsWith("posts straddle"))
                    PostStraddle(result, player, posted);
                return;
            }

            if (rest.StartsWith("shows "))
            {
                player.PocketCards = ReadPocketCards(line) ?? player.PocketCards;
                return;
            }

            if (rest.StartsWith("collected "))
            {
                Collect(player, line.ReadDouble());
                return;
            }

            ReadActionRaisedTo(line, player, result);
        }
    }
}

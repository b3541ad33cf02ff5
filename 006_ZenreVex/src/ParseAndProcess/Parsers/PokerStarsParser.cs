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
    /// PokerStars hand histories (and the text PokerStarsLiveHhConverter writes for PokerMaster
    /// tables): Hold'em and Omaha, no limit, pot limit and limit, cash (Zoom too) and tournaments.
    /// Raises are written as the total they reach, calls and bets as what they add, and the pots
    /// collected leave out an uncalled bet returned.
    /// </summary>
    public class PokerStarsParser : HandHistoryParser
    {
        private static readonly string[] StreetNames = { "FLOP", "TURN", "RIVER" };

        public override bool CanParse(StringBuilder hh, IList<string> strokes)
        {
            string first = Lines(strokes).FirstOrDefault();
            return first != null && first.StartsWith("PokerStars ") && (first.Contains(" Hand #") || first.Contains(" Game #"));
        }

        protected override void ParseHand(StrokesReader reader, HandParseResult result)
        {
            ReadHeader(reader.Current, result);
            ReadTable(reader.Next(), result);
            foreach (StringReader seat in reader.NextStartedWith("Seat "))
                ReadSeat(seat, result);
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
                    ReadSummaryLine(line, reader, result);
                else if (stroke.StartsWith("Dealt to ") && stroke.Contains("["))
                    line.Skip("Dealt to ".Length).ReadHeroPlayer(reader.PlayersSorted).PocketCards = ReadPocketCards(line);
                else if (stroke.StartsWith("Uncalled bet ("))
                    ReadUncalledBet(line, reader);
                else
                {
                    PlayerParsedData player = line.ReadPlayer(reader.PlayersSorted);
                    if (player == null)
                        continue;
                    if (line.Next(": "))
                        ReadPlayerAction(line.Skip(2), player, result);
                    else
                        ReadPlayerEvent(line, player, result);
                }
            }
        }

        /// <summary>
        /// "PokerStars [Zoom ]Hand #N:  Hold'em No Limit ($0.05/$0.10 USD) - date" for cash,
        /// "PokerStars Hand #N: Tournament #T, $9.50+$0.50 USD Hold'em No Limit - Level II (15/30) - date"
        /// for tournaments.
        /// </summary>
        private static void ReadHeader(StringReader header, HandParseResult result)
        {
            string stroke = header.Stroke;
            header.SkipAfter('#').ReadGameNumber();
            result.IsZoom = stroke.StartsWith("PokerStars Zoom ");
            result.IsTourney = stroke.Contains(": Tournament #");

            int gameIndex = Math.Max(stroke.IndexOf("Hold'em", StringComparison.Ordinal), stroke.IndexOf("Omaha", StringComparison.Ordinal));
            if (gameIndex == -1)
                throw new NotSupportedException("Only Hold'em and Omaha hands are read: " + stroke);
            result.IsOmaha = stroke.IndexOf("Omaha", StringComparison.Ordinal) == gameIndex;
            string limit = stroke.Substring(gameIndex);
            result.IsPotLimit = limit.Contains(" Pot Limit");
            result.IsLimit = !result.IsPotLimit.Value && !limit.Contains(" No Limit") && limit.Contains(" Limit");

            if (result.IsTourney == true)
                ReadTournament(new StringReader(stroke.Substring(0, gameIndex), result).SkipAfter("Tournament #"), result);

            var stakes = new StringReader(stroke, result).SkipTo(gameIndex).SkipAfter('(');
            result.Currency = ReadCurrencyOfAmount(stakes);
            ReadBlinds(stakes, result);
            string afterStakes = stakes.ReadUntil(')');
            if (result.Currency == null && afterStakes != null)
                result.Currency = RoomTextHelper.ReadCurrency(afterStakes);

            result.DatePlayed = ReadDate(stroke);
        }

        /// <summary>
        /// "858085477, $4.40+$0.50+$0.10 USD " (prize pool, bounty, fee) or "858085477, Freeroll ".
        /// </summary>
        private static void ReadTournament(StringReader reader, HandParseResult result)
        {
            reader.ReadTournamentId();
            string[] parts = reader.SkipAfter(',').ReadToEnd()?.Trim().Split(' ')[0].Split('+') ?? new string[0];
            RoomTextHelper.ReadBuyIn(parts, result.TournamentInfo, x => new StringReader(x).ReadDouble());
        }

        /// <summary>
        /// The time in UTC, as TimeShiftHelper expects for this room: the Eastern time (ET, in
        /// brackets when another zone comes first) turned into UTC; a time without a zone, or in
        /// UTC, as it stands.
        /// </summary>
        private static DateTime? ReadDate(string header)
        {
            int bracket = header.LastIndexOf('[');
            string text = bracket != -1 ? header.Substring(bracket + 1) : header.Substring(header.LastIndexOf(" - ", StringComparison.Ordinal) + 3);
            var reader = new StringReader(text);
            DateTime? date = reader.ReadDateTime("yyyy/MM/dd H:mm:ss");
            string zone = reader.ReadToEnd()?.Trim(' ', ']');
            if (date == null || zone != "ET")
                return date;

            return date.Value.AddHours(IsEasternSummerTime(date.Value) ? 4 : 5);
        }

        /// <summary>
        /// US daylight saving time: from 2 a.m. of March's second Sunday to 2 a.m. of November's
        /// first Sunday.
        /// </summary>
        private static bool IsEasternSummerTime(DateTime easternTime)
        {
            DateTime start = NthSunday(easternTime.Year, 3, 2).AddHours(2);
            DateTime end = NthSunday(easternTime.Year, 11, 1).AddHours(2);
            return easternTime >= start && easternTime < end;
        }

        private static DateTime NthSunday(int year, int month, int n)
        {
            var first = new DateTime(year, month, 1);
            return first.AddDays((7 - (int)first.DayOfWeek) % 7 + 7 * (n - 1));
        }

        /// <summary>
        /// "Table 'Aase III' 6-max Seat #4 is the button"; a tournament's table is "'id number'".
        /// </summary>
        private static void ReadTable(StringReader table, HandParseResult result)
        {
            string stroke = table.Stroke;
            ReadQuotedTable(table, stroke.LastIndexOf('\'', Math.Max(0, stroke.IndexOf(" Seat #", StringComparison.Ordinal))), result);

            int space = result.TableName.LastIndexOf(' ');
            if (result.IsTourney == true && space != -1)
                result.TableNumber = new StringReader(result.TableName).SkipTo(space + 1).ReadIntFromCurrent();
        }

        /// <summary>
        /// "Seat 1: Alice ($10.25 in chips)", then perhaps " is sitting out"; a seat "out of hand"
        /// (moved in from another table) isn't dealt in and is left out.
        /// </summary>
        private static void ReadSeat(StringReader seat, HandParseResult result)
        {
            string stroke = seat.Stroke;
            int chips = stroke.LastIndexOf(" in chips", StringComparison.Ordinal);
            int seatEnd = chips == -1 ? stroke.Length : stroke.IndexOf(')', chips) + 1;
            string rest = stroke.Substring(seatEnd);
            if (rest.Contains("out of hand"))
                return;

            PlayerParsedData player = new PlayerSeatReader().ReadPlayerOnSeat(new StringReader(stroke.Substring(0, seatEnd)), true);
            player.IsSittingOut = rest.Contains("sitting out");
            result.PlayersParseData.Add(player);
        }

        private static void ReadStreet(string stroke, HandParseResult result)
        {
            string name = stroke.Substring(4);
            bool isRunItTwice = name.StartsWith("FIRST ") || name.StartsWith("SECOND ");
            if (isRunItTwice)
                name = name.Substring(name.IndexOf(' ') + 1);

            int index = Array.FindIndex(StreetNames, x => name.StartsWith(x + " "));
            if (name.StartsWith("HOLE CARDS"))
                StartStreet(result, Streets.Preflop, null);
            else if (index != -1 && !isRunItTwice)
                StartStreet(result, Streets.Flop + index, ReadAllBracketedCards(stroke));
            else if (index != -1 && result.ContainsRunItTwice != true)
            {
                // Both runs are dealt after the last street dealt once; their boards are read
                // from the summary.
                result.ContainsRunItTwice = true;
                result.RunItTwiceStreet = index == 0 ? Streets.Preflop : Streets.Flop + index - 1;
            }
        }

        /// <summary>
        /// "Alice: " then a post, an action, or shown cards.
        /// </summary>
        private static void ReadPlayerAction(StringReader line, PlayerParsedData player, HandParseResult result)
        {
            if (line.Next("posts "))
            {
                string post = line.Skip(6).Stroke.Substring(line.Index);
                double posted = line.ReadDouble();
                if (post.StartsWith("small & big blinds"))
                {
                    player.PostedBigBlindOutOfQueue = true;
                    player.PostedSmallBlindOutOfQueue = true;
                }
                else if (post.StartsWith("small blind") || post.StartsWith("big blind"))
                    PostBlind(result, player, post.StartsWith("big blind"));
                else if (post.StartsWith("the ante"))
                    PostAnte(result, player, posted);
                else if (post.StartsWith("straddle"))
                    PostStraddle(result, player, posted);
                return;
            }

            if (line.Next("shows ") || line.Next("mucks "))
            {
                player.PocketCards = ReadPocketCards(line) ?? player.PocketCards;
                return;
            }

            ReadActionRaisedTo(line, player, result);
        }

        /// <summary>
        /// "Alice collected $1 from pot" and, in tournaments, the lines of places, prizes,
        /// bounties and rebuys.
        /// </summary>
        private static void ReadPlayerEvent(StringReader line, PlayerParsedData player, HandParseResult result)
        {
            string stroke = line.Stroke.Substring(line.Index);
            if (stroke.StartsWith(" collected "))
            {
                Collect(player, line.ReadDouble());
                return;
            }

            if (stroke.StartsWith(" is sitting out") || stroke.StartsWith(" will be allowed to play after the button"))
            {
                player.IsSittingOut = true;
                return;
            }

            PlayerHandTournamentInfo info = player.TournamentInfo ?? new PlayerHandTournamentInfo();
            if (stroke.StartsWith(" finished the tournament"))
            {
                info.Place = line.SkipAfter(" in ").ReadIntFromCurrent() ?? 0;
                info.Prize = stroke.Contains(" received ") ? ReadAmount(line.SkipAfter(" received ")) ?? 0 : 0;
                info.LeftTournament = true;
            }
            else if (stroke.StartsWith(" wins the tournament"))
            {
                info.Place = 1;
                info.Prize = ReadAmount(line.SkipAfter(" receives ")) ?? 0;
                info.LeftTournament = true;
            }
            else if (stroke.StartsWith(" wins ") && stroke.Contains(" for ") && stroke.Contains("eliminat"))
                info.Bounty = (info.Bounty + line.ReadDouble()).RoundDeviation();
            else if (stroke.StartsWith(" re-buys "))
            {
                info.DidRebuy = true;
                info.RebuysCount++;
                info.RebuyAmount = (info.RebuyAmount + (ReadAmount(line.SkipAfter(" for ")) ?? 0)).RoundDeviation();
            }
            else
                return;

            player.TournamentInfo = info;
        }

        /// <summary>
        /// The rake, the cards shown or mucked, and the two boards of a hand run twice.
        /// </summary>
        private static void ReadSummaryLine(StringReader line, StrokesReader reader, HandParseResult result)
        {
            string stroke = line.Stroke;
            if (stroke.StartsWith("Total pot"))
            {
                if (stroke.Contains("Rake "))
                    line.ReadRakeAfter("Rake ");
            }
            else if (stroke.StartsWith("FIRST Board"))
                result.RunItTwiceFirstBoard = ReadAllBracketedCards(stroke);
            else if (stroke.StartsWith("SECOND Board"))
                result.RunItTwiceSecondBoard = ReadAllBracketedCards(stroke);
            else if (stroke.StartsWith("Seat ") && (stroke.Contains(" showed [") || stroke.Contains(" mucked [")))
            {
                PlayerParsedData player = line.SkipAfter(": ").ReadPlayer(reader.PlayersSorted);
                if (player != null && player.PocketCards == null)
                    player.PocketCards = ReadPocketCards(line);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Winning Poker Network hand histories (and the text WPNHandToHhConverter and
    /// WPNLiveHhConverter write): Hold'em and Omaha, cash and tournaments, cap tables. Raises are
    /// written as what they add, an all-in and a capped bet without their type ("allin (12)",
    /// "caps (15)"); Hand.Process turns these into the total and the type. The summary gives each
    /// player's pot collected and net amount won.
    /// </summary>
    public class WPNParser : HandHistoryParser
    {
        private static readonly string[] StreetNames = { "*** FLOP ***", "*** TURN ***", "*** RIVER ***" };

        public override bool CanParse(StringBuilder hh, IList<string> strokes)
        {
            var lines = Lines(strokes).Take(2).ToList();
            return lines.Count == 2 && lines[0].StartsWith("Game started at: ") && lines[1].StartsWith("Game ID: ");
        }

        protected override void ParseHand(StrokesReader reader, HandParseResult result)
        {
            result.DatePlayed = ReadDate(reader.Current.Stroke.Substring("Game started at: ".Length));
            ReadGame(reader.Next().Skip("Game ID: ".Length), result);
            reader.Next().SkipAfter("Seat ").ReadButtonSeatNumber();
            foreach (StringReader seat in reader.NextStartedWith("Seat "))
            {
                PlayerParsedData player = new PlayerSeatReader().ReadPlayerOnSeat(seat, true);
                player.IsSittingOut = seat.Stroke.Contains("sitting out");
                result.PlayersParseData.Add(player);
            }
            reader.BindPlayers(result.PlayersParseData);

            var dealt = new HashSet<PlayerParsedData>();
            string heroCards = null;
            bool isSummary = false;
            foreach (StringReader line in reader.NextStrokesUntilEnd())
            {
                string stroke = line.Stroke;
                int street = Array.FindIndex(StreetNames, x => stroke.StartsWith(x));
                if (street != -1)
                    StartStreet(result, Streets.Flop + street, ReadAllBracketedCards(stroke));
                else if (stroke.StartsWith("------ Summary"))
                    isSummary = true;
                else if (stroke.StartsWith("Uncalled bet ("))
                    ReadUncalledBet(line, reader);
                else if (isSummary && stroke.StartsWith("Pot:") && stroke.Contains("Rake "))
                    line.ReadRakeAfter("Rake ");
                else if (stroke.TrimStart('*').StartsWith("Player "))
                {
                    PlayerParsedData player = line.Skip(stroke.IndexOf("Player ", StringComparison.Ordinal) + 7).ReadPlayer(reader.PlayersSorted);
                    if (player == null)
                        continue;
                    if (isSummary)
                        ReadSummary(line, player);
                    else if (line.Next(" received "))
                    {
                        dealt.Add(player);
                        if (line.Next(" received card: ["))
                        {
                            player.IsHero = true;
                            result.HeroName = player.Nickname;
                            heroCards += line.SkipAfter('[').ReadUntil(']');
                        }
                    }
                    else
                        ReadPlayerLine(line, player, result);
                }
            }

            if (heroCards != null)
                result.GetPlayerData(result.HeroName).PocketCards = heroCards.TryParsePocketCards();
            // A player seated but not dealt in sits out.
            if (dealt.Count > 0)
                result.PlayersParseData.Where(x => !dealt.Contains(x)).ForEach(x => x.IsSittingOut = true);
        }

        /// <summary>
        /// "2022/03/05 14:07:09", the month, day and time with or without leading zeros; the room's
        /// own time, which TimeShiftHelper leaves as it is unless a shift is set for the room.
        /// </summary>
        private static DateTime? ReadDate(string text)
        {
            return DateTime.TryParseExact(text.Trim(), "yyyy/M/d H:m:s", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date)
                ? date : (DateTime?)null;
        }

        /// <summary>
        /// "812345678 0.25/0.50 Avon (Hold'em) 6-max"; a tournament's table is
        /// "Name (tournament id), Table N", the name holding the buy-in
        /// ("812345678 10/20 $5 + $0.50 Sit &amp; Go (12345678), Table 1 (Hold'em) 6-max").
        /// </summary>
        private static void ReadGame(StringReader game, HandParseResult result)
        {
            string stroke = game.Stroke;
            game.ReadGameNumber().SkipSpaces();
            result.Currency = ReadCurrencyOfAmount(game);
            result.SBAmount = game.ReadDouble();
            result.BBAmount = game.SkipAfter('/').ReadDouble();

            int gameStart = stroke.LastIndexOf(" (", StringComparison.Ordinal);
            string table = stroke.Substring(game.Index, Math.Max(gameStart, game.Index) - game.Index).Trim();
            string gameName = gameStart == -1 ? "" : stroke.Substring(gameStart);
            result.IsOmaha = gameName.Contains("Omaha") || gameName.Contains("PLO");
            result.IsPotLimit = gameName.Contains("Pot Limit") || gameName.Contains("PLO");
            result.IsLimit = !result.IsPotLimit.Value && !gameName.Contains("No Limit") && gameName.Contains("Limit");
            game.SkipTo(Math.Max(gameStart, 0)).On("-max", x => result.TableSize = new StringReader(stroke).SkipTo(stroke.LastIndexOf(' ', x.Index - 5) + 1).ReadIntFromCurrent());

            int tableNumber = table.LastIndexOf(", Table ", StringComparison.Ordinal);
            result.IsTourney = tableNumber > 0 && table[tableNumber - 1] == ')';
            if (result.IsTourney == true)
            {
                new StringReader(table, result).SkipTo(table.LastIndexOf('(', tableNumber)).ReadTournamentId()
                    .SkipTo(tableNumber).ReadTableNumber();
                result.TournamentInfo.UniqueTournamentName = ReadBuyIn(table.Substring(0, table.LastIndexOf('(', tableNumber)).Trim(), result.TournamentInfo);
            }
            result.TableName = table;
        }

        /// <summary>
        /// The buy-in a tournament's name holds, the first amount with its currency sign and the
        /// fee after a '+' ("$5 + $0.50 Sit &amp; Go", "$2.20 Turbo"); an amount that a guarantee
        /// names ("$1K GTD", "$1,000 Guaranteed") is none, and a freeroll's name has none. Gives
        /// back the name without the buy-in.
        /// </summary>
        private static string ReadBuyIn(string name, TournamentInfoParsed info)
        {
            string[] words = name.Replace(" + ", "+").Split(' ');
            for (int index = 0; index < words.Length; index++)
            {
                string[] parts = words[index].Split('+');
                bool isAmount = parts.All(x => x.Length > 1 && RoomTextHelper.ReadCurrency(x.Substring(0, 1)) != null && x.Skip(1).All(c => char.IsDigit(c) || c == '.' || c == ','));
                if (!isAmount || (index + 1 < words.Length && words[index + 1].StartsWith("G", StringComparison.OrdinalIgnoreCase)))
                    continue;
                RoomTextHelper.ReadBuyIn(parts, info, x => double.Parse(x.Substring(1).Replace(",", ""), CultureInfo.InvariantCulture));
                return string.Join(" ", words.Where((x, i) => i != index));
            }
            return name;
        }

        /// <summary>
        /// The line after "Player nickname": a blind, ante or straddle posted, an action, or
        /// sitting out.
        /// </summary>
        private static void ReadPlayerLine(StringReader line, PlayerParsedData player, HandParseResult result)
        {
            string rest = line.Stroke.Substring(line.Index);
            if (rest.StartsWith(" has small blind") || rest.StartsWith(" has big blind"))
                PostBlind(result, player, rest.StartsWith(" has big blind"));
            else if (rest.StartsWith(" posts "))
            {
                if (line.ReadDouble() < (result.BBAmount ?? 0) - 0.001)
                    player.PostedSmallBlindOutOfQueue = true;
                else
                    player.PostedBigBlindOutOfQueue = true;
            }
            else if (rest.StartsWith(" ante "))
                PostAnte(result, player, line.ReadDouble());
            else if (rest.StartsWith(" straddle "))
                PostStraddle(result, player, line.ReadDouble());
            else if (rest.StartsWith(" allin "))
                AddAction(result, player, null, ReadAmount(line), isAllin: true);
            else if (rest.StartsWith(" caps "))
            {
                result.IsCap = true;
                AddAction(result, player, null, ReadAmount(line), isCapped: true);
            }
            else if (rest.StartsWith(" sitting out") || rest.StartsWith(" wait BB"))
                player.IsSittingOut = true;
            else
            {
                ActionParsedData action = new ActionStrokeReader(player, line.Skip(1)).ReadActionType().Action;
                if (action.Type != null)
                    AddAction(result, player, action.Type, action.Type == ActionTypes.Fold || action.Type == ActionTypes.Check ? null : ReadAmount(line));
            }
        }

        /// <summary>
        /// "Player X shows: One pair [Jh Jd]. Bets: 22. Collects: 43.25. Wins: 21.25." (or
        /// "does not show cards", "Loses: 0.25"): the cards shown, the pot collected and the net
        /// amount won.
        /// </summary>
        private static void ReadSummary(StringReader line, PlayerParsedData player)
        {
            string rest = line.Stroke.Substring(line.Index);
            if (rest.StartsWith(" shows"))
                player.PocketCards = ReadPocketCards(line) ?? player.PocketCards;
            line.On("Collects: ", x => Collect(player, x.ReadDouble()));
            line.On("Wins: ", x => player.AmountWon = x.Next('-') ? -x.ReadDouble() : x.ReadDouble());
            line.On("Loses: ", x => player.AmountWon = -x.ReadDouble());
        }
    }
}

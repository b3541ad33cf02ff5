using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// iPoker hand histories, XML: a session's &lt;general&gt; (hero's nickname, game, table,
    /// currency, blinds, tournament) and its games, each
    /// <code>
    /// &lt;game gamecode="5432109876"&gt;
    ///   &lt;general&gt;&lt;startdate&gt;2018-03-16 20:30:24&lt;/startdate&gt;
    ///     &lt;players&gt;&lt;player seat="1" name="Player1" chips="$10.40" dealer="0" win="$1.43" bet="$0.70"/&gt;...
    ///   &lt;/general&gt;
    ///   &lt;round no="0"&gt;&lt;action no="1" player="Player5" type="1" sum="$0.05"/&gt;...&lt;/round&gt;
    ///   &lt;round no="1"&gt;&lt;cards type="Pocket" player="Hero"&gt;HA DK&lt;/cards&gt;&lt;action .../&gt;...
    ///   &lt;round no="2"&gt;&lt;cards type="Flop" player=""&gt;C7 D8 S2&lt;/cards&gt;...
    /// &lt;/game&gt;
    /// </code>
    /// Round 0 holds the blinds and antes, rounds 1 to 4 the streets. Cards are written suit first
    /// ("HA", "S10"). An action's sum is what it adds: a raise (23) is read as the total it
    /// reaches, an all-in (7) is left for Hand.Process, which reads it the room's way. A player's
    /// win holds an uncalled bet returned (PotWonIncludesReturnedBet) unless the hand falls in the
    /// span ConfigCustomOptions sets (a missing bound is open); times are UTC, as
    /// TimeShiftHelper expects. The text of a hand is the session's general and one game (as
    /// IPokerArchiveHelper.SplitGames gives them); with several games the first is read.
    /// </summary>
    public class IPokerParser : HandHistoryParser
    {
        private static readonly string[] DateFormats = { "yyyy-MM-dd HH:mm:ss", "dd-MM-yyyy HH:mm:ss", "dd.MM.yyyy HH:mm:ss", "yyyy/MM/dd HH:mm:ss" };

        public override bool CanParse(StringBuilder hh, IList<string> strokes)
        {
            return hh.ToString().Contains("<game gamecode=");
        }

        protected override void ParseHand(StrokesReader reader, HandParseResult result)
        {
            string hand = IPokerArchiveHelper.SplitGames(result.Hh.ToString()).First();
            int gameStart = hand.IndexOf("<game gamecode=", StringComparison.Ordinal);
            XElement game = XElement.Parse(hand.Substring(gameStart));
            XElement session = gameStart > 0 ? XElement.Parse(hand.Substring(0, gameStart)) : new XElement("general");

            result.GameNumber = long.Parse(game.Attribute("gamecode").Value, CultureInfo.InvariantCulture);
            ReadSession(session, result);
            string date = game.Element("general")?.Element("startdate")?.Value ?? session.Element("startdate")?.Value;
            if (date != null && DateTime.TryParseExact(date.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime datePlayed))
                result.DatePlayed = datePlayed;
            ConfigCustomOptions options = ConfigCustomOptions.I;
            result.PotWonIncludesReturnedBet = options.IPokerAmountWonExcludesReturnedBetStartDate == null && options.IPokerAmountWonExcludesReturnedBetEndDate == null
                || result.DatePlayed < options.IPokerAmountWonExcludesReturnedBetStartDate || result.DatePlayed > options.IPokerAmountWonExcludesReturnedBetEndDate;

            foreach (XElement seat in game.Element("general")?.Element("players")?.Elements("player") ?? Enumerable.Empty<XElement>())
            {
                var player = new PlayerParsedData
                {
                    Nickname = (string)seat.Attribute("name"),
                    SeatNmb = (int?)seat.Attribute("seat") ?? 0,
                    Stacksize = ReadAmount((string)seat.Attribute("chips"))
                };
                if ((string)seat.Attribute("dealer") == "1")
                    result.ButtonSeatNmb = player.SeatNmb;
                double win = ReadAmount((string)seat.Attribute("win"));
                if (win > 0)
                    Collect(player, win);
                result.PlayersParseData.Add(player);
            }

            string heroName = session.Element("nickname")?.Value;
            PlayerParsedData hero = result.PlayersParseData.FirstOrDefault(x => x.Nickname == heroName);
            if (hero != null)
            {
                hero.IsHero = true;
                result.HeroName = hero.Nickname;
            }

            List<XElement> rounds = game.Elements("round").OrderBy(x => (int?)x.Attribute("no") ?? 0).ToList();
            ReadBlinds(rounds.FirstOrDefault(x => (int?)x.Attribute("no") == 0), session, result);
            string board = "";
            foreach (XElement round in rounds.Where(x => (int?)x.Attribute("no") > 0))
            {
                int no = (int)round.Attribute("no");
                foreach (XElement cards in round.Elements("cards"))
                {
                    string value = ReadCards(cards.Value);
                    if ((string)cards.Attribute("type") == "Pocket")
                    {
                        PlayerParsedData player = result.GetPlayerData((string)cards.Attribute("player"));
                        if (player != null && value != null)
                            player.PocketCards = value.TryParsePocketCards();
                    }
                    else if (value != null)
                        board += value;
                }

                StartStreet(result, no == 1 ? Streets.Preflop : Streets.Flop + Math.Min(no, 4) - 2, no == 1 ? null : board);
                ReadActions(round, no == 1, result);
            }
        }

        private static void ReadSession(XElement session, HandParseResult result)
        {
            string gameType = session.Element("gametype")?.Value ?? "";
            result.IsOmaha = gameType.Contains("Omaha");
            string[] words = gameType.Split(' ');
            result.IsPotLimit = words.Contains("PL");
            result.IsLimit = words.Contains("L") || words.Contains("FL");
            result.TableName = session.Element("tablename")?.Value;
            result.TableSize = (int?)session.Element("tablesize");
            string currency = session.Element("tablecurrency")?.Value ?? session.Element("currency")?.Value ?? "";
            result.Currency = currency == "EUR" ? Currencies.Euro : currency == "GBP" ? Currencies.Pound : currency == "USD" ? Currencies.Dollar : (Currencies?)null;

            string tournament = session.Element("tournamentcode")?.Value;
            result.IsTourney = !string.IsNullOrWhiteSpace(tournament);
            if (result.IsTourney == true)
            {
                TournamentInfoParsed info = result.TournamentInfo;
                info.TournamentId = new StringReader(tournament).ReadLong();
                info.UniqueTournamentName = session.Element("tournamentname")?.Value;
                info.Currency = result.Currency;
                RoomTextHelper.ReadBuyIn((session.Element("buyin")?.Value ?? session.Element("totalbuyin")?.Value ?? "").Split('+'), info, ReadAmount);
            }
        }

        /// <summary>
        /// The blinds and antes posted (round 0); the blinds are the first small and big blind
        /// posted, else the session's.
        /// </summary>
        private static void ReadBlinds(XElement round, XElement session, HandParseResult result)
        {
            double? small = null, big = null;
            foreach (XElement action in round?.Elements("action") ?? Enumerable.Empty<XElement>())
            {
                PlayerParsedData player = result.GetPlayerData((string)action.Attribute("player"));
                double sum = ReadAmount((string)action.Attribute("sum"));
                if (player == null)
                    continue;
                switch ((int?)action.Attribute("type"))
                {
                    case 1:
                        small = small ?? sum;
                        PostBlind(result, player, false);
                        break;
                    case 2:
                        big = big ?? sum;
                        PostBlind(result, player, true);
                        break;
                    case 8:
                        player.IsSittingOut = true;
                        break;
                    case 15:
                        PostAnte(result, player, sum);
                        break;
                }
            }

            SetBlinds(result, small ?? ReadAmount(session.Element("smallblind")?.Value), big ?? ReadAmount(session.Element("bigblind")?.Value));
        }

        /// <summary>
        /// A street's actions; each player's bet on the street is kept (the blinds preflop) to
        /// turn a raise's sum into the total it reaches.
        /// </summary>
        private static void ReadActions(XElement round, bool isPreflop, HandParseResult result)
        {
            var bets = new Dictionary<string, double>();
            if (isPreflop)
            {
                foreach (PlayerParsedData player in result.PlayersParseData)
                    bets[player.Nickname] = (player.PostedBigBlind == true ? result.BBAmount ?? 0 : 0) + (player.PostedSmallBlind == true ? result.SBAmount ?? 0 : 0);
            }

            foreach (XElement element in round.Elements("action"))
            {
                PlayerParsedData player = result.GetPlayerData((string)element.Attribute("player"));
                if (player == null)
                    continue;
                double sum = ReadAmount((string)element.Attribute("sum"));
                bets.TryGetValue(player.Nickname, out double bet);
                switch ((int?)element.Attribute("type"))
                {
                    case 0:
                        AddAction(result, player, ActionTypes.Fold, null);
                        break;
                    case 3:
                        AddAction(result, player, ActionTypes.Call, sum);
                        break;
                    case 4:
                        AddAction(result, player, ActionTypes.Check, null);
                        break;
                    case 5:
                        AddAction(result, player, ActionTypes.Bet, sum);
                        break;
                    case 7:
                        AddAction(result, player, null, sum, true);
                        break;
                    case 23:
                        AddAction(result, player, ActionTypes.Raise, (bet + sum).RoundDeviation());
                        break;
                    case 8:
                        player.IsSittingOut = true;
                        continue;
                    default:
                        continue;
                }
                bets[player.Nickname] = bet + sum;
            }
        }

        /// <summary>
        /// "HA DK" to "AhKd"; null when a card is hidden ("X").
        /// </summary>
        private static string ReadCards(string cards)
        {
            var result = new StringBuilder();
            foreach (string card in cards.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (card.Length < 2)
                    return null;
                string rank = card.Substring(1);
                result.Append(rank == "10" ? "T" : rank).Append(char.ToLowerInvariant(card[0]));
            }
            return result.Length == 0 ? null : result.ToString();
        }

        /// <summary>
        /// An amount as the room writes it, with its currency sign and digit grouping ("$1,234.50",
        /// "1.234,50€", "0,05€"); 0 when there is none.
        /// </summary>
        private static double ReadAmount(string text)
        {
            string number = new string((text ?? "").Where(x => char.IsDigit(x) || x == '.' || x == ',').ToArray());
            if (number.Length == 0)
                return 0;
            int point = number.LastIndexOf('.'), comma = number.LastIndexOf(',');
            // The last separator is the decimal one unless it comes before three digits alone.
            int decimalSeparator = Math.Max(point, comma);
            if (decimalSeparator != -1 && (number.Length - decimalSeparator - 1 == 3 && (point == -1 || comma == -1)))
                decimalSeparator = -1;
            string whole = new string(number.Where((x, i) => char.IsDigit(x) && (decimalSeparator == -1 || i < decimalSeparator)).ToArray());
            string fraction = decimalSeparator == -1 ? "" : number.Substring(decimalSeparator + 1);
            return double.Parse(whole + (fraction.Length > 0 ? "." + fraction : ""), CultureInfo.InvariantCulture);
        }
    }
}

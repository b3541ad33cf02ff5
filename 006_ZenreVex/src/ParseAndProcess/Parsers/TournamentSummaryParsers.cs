using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Common;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Parsers
{
    /// <summary>
    /// What the rooms' summary parsers share: reading amounts with their currency signs, the buy-in
    /// line, places and the start date. A summary's ParseDateTime is the start date its Parse reads.
    /// </summary>
    public abstract class TournamentSummaryParserBase : ITournamentSummaryParser
    {
        /// <summary>
        /// An amount with the currency sign before or after it; digits may be grouped by commas,
        /// points or single spaces before three digits ("$1,800.00", "1 000€", "0.90€").
        /// </summary>
        private static readonly Regex AmountRegex = new Regex(@"(?<before>[$€£¥₹])?\s?(?<number>\d+(?:[,.]\d+|\s\d{3}(?!\d))*)(?:\s?(?<after>[$€£¥₹]))?");

        public abstract bool CanParse(string summaryText);

        public abstract bool IsTournamentSummary(string fileName);

        public abstract TournamentSummaryParseData Parse(List<string> strokes);

        public DateTime? ParseDateTime(string summaryText)
        {
            return Parse(summaryText.GetStrokes())?.StartDate;
        }

        /// <summary>
        /// The amounts in the text in their order, each with the currency its sign names (null
        /// without a sign).
        /// </summary>
        protected static List<(double Amount, Currencies? Currency)> ReadAmounts(string text)
        {
            return AmountRegex.Matches(text).Cast<Match>()
                .Select(x => (new StringReader(x.Groups["number"].Value.Replace(" ", "")).ReadDoubleFromCurrent(),
                    ReadCurrencySign(x.Groups["before"].Value + x.Groups["after"].Value)))
                .ToList();
        }

        /// <summary> The first amount in the text, 0 when there is none. </summary>
        protected static double ReadAmount(string text)
        {
            var amounts = ReadAmounts(text);
            return amounts.Count == 0 ? 0 : amounts[0].Amount;
        }

        /// <summary>
        /// A buy-in of several amounts ("$7.50/$2.50/$1.00", "0.90€ + 0.10€") ends with the rake;
        /// the amounts before it (prize pool and bounty) are the buy-in. A single amount is all
        /// buy-in. The currency is the first sign met, else Points for points and PlayMoney.
        /// </summary>
        protected static void ReadBuyIn(TournamentSummaryParseData data, string text)
        {
            var amounts = ReadAmounts(text);
            data.Rake = amounts.Count > 1 ? amounts[amounts.Count - 1].Amount : 0;
            data.BuyIn = amounts.Sum(x => x.Amount) - data.Rake;
            var currency = amounts.Select(x => x.Currency).FirstOrDefault(x => x != null);
            if (currency != null)
                data.Currency = currency.Value;
            else if (amounts.Count > 0)
                data.Currency = text.Contains("FPP") || text.Contains(" SC") ? Currencies.Points : Currencies.PlayMoney;
        }

        /// <summary> The currency of the first signed amount in the text, when the buy-in named none. </summary>
        protected static void ReadCurrencyIfUndefined(TournamentSummaryParseData data, string text)
        {
            var currency = ReadAmounts(text).Select(x => x.Currency).FirstOrDefault(x => x != null);
            if (data.Currency == Currencies.Undefined && currency != null)
                data.Currency = currency.Value;
        }

        /// <summary> A place as written, e.g. 2 from "2nd" or "2:". </summary>
        protected static int ReadPlace(string text)
        {
            return new StringReader(text).ReadInt() ?? 0;
        }

        /// <summary> The first date and time after the given words, in the given format. </summary>
        protected static DateTime? ReadDateAfter(string stroke, string words, string format)
        {
            var reader = new StringReader(stroke).SkipAfter(words);
            return reader.SkipUntilDigit().ReadDateTime(format);
        }

        protected static PlayerTournamentSummaryParseData AddPlayer(TournamentSummaryParseData data, string nickname, int place, double prize)
        {
            var player = new PlayerTournamentSummaryParseData { Nickname = nickname.Trim(), Place = place, Prize = prize, EntriesCount = 1 };
            data.PlayerDatas.Add(player);
            return player;
        }

        /// <summary> The player the summary says the hero is ("You finished in 2nd place"), by place. </summary>
        protected static void MarkHeroByPlace(TournamentSummaryParseData data, int heroPlace, int heroEntries)
        {
            var hero = data.PlayerDatas.FirstOrDefault(x => x.Place == heroPlace);
            if (heroPlace == 0 || hero == null)
                return;
            hero.IsHero = true;
            hero.EntriesCount = heroEntries;
        }

        protected static TournamentSummaryParseData NewSummary(Rooms room)
        {
            return new TournamentSummaryParseData { Room = room, PlayerDatas = new List<PlayerTournamentSummaryParseData>() };
        }

        protected static bool TextStartsWith(string text, string start)
        {
            return text != null && text.TrimStart('\uFEFF', ' ', '\r', '\n', '\t').StartsWith(start, StringComparison.Ordinal);
        }

        private static Currencies? ReadCurrencySign(string sign)
        {
            return sign.Length == 0 ? null : new StringReader(sign).ReadCurrencyFromStart();
        }
    }

    /// <summary>
    /// PokerStars' summary (files "TS20200115 T2345678901 ....txt"):
    /// <code>
    /// PokerStars Tournament #2345678901, No Limit Hold'em
    /// Buy-In: $10.00/$1.00 USD
    /// 180 players
    /// Total Prize Pool: $1,800.00 USD
    /// Tournament started 2020/01/15 18:00:00 CET [2020/01/15 12:00:00 ET]
    ///   1: PlayerOne (Germany), $540.00 (30%)
    ///   2: Hero (Russia), $360.00 (20%)
    ///   3: Villain (Canada),
    /// You finished in 2nd place and received $360.00.
    /// </code>
    /// A satellite names its "Target Tournament #..." and its winners are "Qualified" or win a
    /// ticket; "You made 2 re-entries" gives the hero's entries.
    /// </summary>
    public class PokerStarsSummaryParser : TournamentSummaryParserBase
    {
        public override bool CanParse(string summaryText)
        {
            return TextStartsWith(summaryText, "PokerStars Tournament #");
        }

        public override bool IsTournamentSummary(string fileName)
        {
            return fileName.Length > 2 && fileName.StartsWith("TS", StringComparison.Ordinal) && char.IsDigit(fileName[2]);
        }

        public override TournamentSummaryParseData Parse(List<string> strokes)
        {
            var data = NewSummary(Rooms.PokerStars);
            int heroPlace = 0, heroEntries = 1;
            double targetBuyIn = 0;
            foreach (var stroke in strokes.Select(x => x.Trim()))
            {
                if (stroke.StartsWith("PokerStars Tournament #", StringComparison.Ordinal))
                    data.TournamentId = new StringReader(stroke).SkipAfter('#').ReadLong() ?? 0;
                else if (stroke.StartsWith("Buy-In:", StringComparison.Ordinal))
                    ReadBuyIn(data, stroke.Substring("Buy-In:".Length));
                else if (stroke.EndsWith(" players", StringComparison.Ordinal) && char.IsDigit(stroke[0]))
                    data.TotalPlayers = new StringReader(stroke).ReadInt() ?? 0;
                else if (stroke.StartsWith("Total Prize Pool:", StringComparison.Ordinal))
                    ReadCurrencyIfUndefined(data, stroke);
                else if (stroke.StartsWith("Tournament started", StringComparison.Ordinal))
                    data.StartDate = ReadDateAfter(stroke, "started", "yyyy/MM/dd H:mm:ss");
                else if (stroke.StartsWith("Target Tournament", StringComparison.Ordinal))
                {
                    data.IsSatellite = true;
                    int buyIn = stroke.IndexOf("Buy-In", StringComparison.Ordinal);
                    targetBuyIn = buyIn == -1 ? 0 : ReadAmount(stroke.Substring(buyIn));
                }
                else if (stroke.StartsWith("You finished in", StringComparison.Ordinal))
                    heroPlace = ReadPlace(stroke);
                else if (stroke.StartsWith("You made", StringComparison.Ordinal) && (stroke.Contains("re-entr") || stroke.Contains("rebuy")))
                    heroEntries = 1 + ReadPlace(stroke);
                else if (stroke.Length > 0 && char.IsDigit(stroke[0]) && stroke.Contains(": "))
                    ReadPlayer(data, stroke, targetBuyIn);
            }
            MarkHeroByPlace(data, heroPlace, heroEntries);
            return data;
        }

        /// <summary>
        /// "2: Hero (Russia), $360.00 (20%)": the nickname runs to the country, the last
        /// parenthesis before "),"; without a country, to the last comma.
        /// </summary>
        private static void ReadPlayer(TournamentSummaryParseData data, string stroke, double targetBuyIn)
        {
            int colon = stroke.IndexOf(": ", StringComparison.Ordinal);
            string rest = stroke.Substring(colon + 2);
            int countryEnd = rest.LastIndexOf("),", StringComparison.Ordinal);
            int nicknameEnd = countryEnd != -1 ? rest.LastIndexOf(" (", countryEnd, StringComparison.Ordinal) : rest.LastIndexOf(',');
            if (nicknameEnd <= 0)
                nicknameEnd = rest.Length;
            string result = countryEnd != -1 ? rest.Substring(countryEnd + 2) : rest.Substring(Math.Min(nicknameEnd + 1, rest.Length));
            // The share of the prize pool in parentheses after the prize is no amount.
            int share = result.IndexOf(" (", StringComparison.Ordinal);
            var player = AddPlayer(data, rest.Substring(0, nicknameEnd), ReadPlace(stroke.Substring(0, colon)),
                ReadAmount(share == -1 ? result : result.Substring(0, share)));
            if (data.IsSatellite && (result.Contains("Qualified") || result.Contains("ticket")))
            {
                player.IsSatelliteWinner = true;
                if (player.Prize == 0)
                    player.Prize = targetBuyIn;
            }
        }
    }

    /// <summary>
    /// Winamax's summary of the hero's own result (files "..._summary.txt"):
    /// <code>
    /// Winamax Poker - Tournament summary : Freeroll(123456789)
    /// Player : Hero
    /// Buy-In : 0.90€ + 0.10€
    /// Registered players : 1234
    /// Tournament started 2020/01/15 18:00:00 UTC
    /// You finished in 12th place
    /// You won 10€ + Bounty 2.50€
    /// </code>
    /// The prize is the first amount won, without the bounty, which the hands count; the name is the
    /// tournament's, as its hands give it.
    /// </summary>
    public class WinamaxSummaryParser : TournamentSummaryParserBase
    {
        public override bool CanParse(string summaryText)
        {
            return TextStartsWith(summaryText, "Winamax Poker - Tournament summary");
        }

        public override bool IsTournamentSummary(string fileName)
        {
            return fileName.EndsWith("_summary.txt", StringComparison.OrdinalIgnoreCase);
        }

        public override TournamentSummaryParseData Parse(List<string> strokes)
        {
            var data = NewSummary(Rooms.Winamax);
            var hero = new PlayerTournamentSummaryParseData { IsHero = true, EntriesCount = 1 };
            foreach (var stroke in strokes.Select(x => x.Trim()))
            {
                if (stroke.StartsWith("Winamax Poker - Tournament summary", StringComparison.Ordinal))
                {
                    string title = stroke.Substring(stroke.IndexOf(": ", StringComparison.Ordinal) + 2);
                    int idStart = title.LastIndexOf('(');
                    data.TournamentId = new StringReader(title).SkipTo(Math.Max(0, idStart)).ReadLong() ?? 0;
                    data.UniqueTournamentName = idStart == -1 ? null : title.Substring(0, idStart).Trim();
                }
                else if (stroke.StartsWith("Player :", StringComparison.Ordinal))
                    hero.Nickname = stroke.Substring("Player :".Length).Trim();
                else if (stroke.StartsWith("Buy-In :", StringComparison.Ordinal))
                    ReadBuyIn(data, stroke.Substring("Buy-In :".Length));
                else if (stroke.StartsWith("Registered players :", StringComparison.Ordinal))
                    data.TotalPlayers = new StringReader(stroke).ReadInt() ?? 0;
                else if (stroke.StartsWith("Tournament started", StringComparison.Ordinal))
                    data.StartDate = ReadDateAfter(stroke, "started", "yyyy/MM/dd H:mm:ss");
                else if (stroke.StartsWith("You finished in", StringComparison.Ordinal))
                    hero.Place = ReadPlace(stroke);
                else if (stroke.StartsWith("You won", StringComparison.Ordinal))
                    hero.Prize = ReadAmount(stroke);
            }
            if (hero.Nickname != null)
                data.PlayerDatas.Add(hero);
            return data;
        }
    }

    /// <summary>
    /// 888poker's summary, written as its hands are (day month year dates):
    /// <code>
    /// ***** 888poker Tournament Summary *****
    /// Tournament ID: 123456789
    /// Buy-In: $10 + $1
    /// Players: 180
    /// Tournament started: 15 01 2020 18:00:00
    /// 1: PlayerOne, $540
    /// 2: Hero, $360
    /// 3: Villain
    /// You finished in 2nd place
    /// </code>
    /// Its files are named "888poker... Summary ....txt".
    /// </summary>
    public class PacificSummaryParser : TournamentSummaryParserBase
    {
        public override bool CanParse(string summaryText)
        {
            return TextStartsWith(summaryText, "***** 888") && summaryText.Contains("Tournament Summary");
        }

        public override bool IsTournamentSummary(string fileName)
        {
            return fileName.StartsWith("888", StringComparison.Ordinal) && fileName.IndexOf("summary", StringComparison.OrdinalIgnoreCase) != -1;
        }

        public override TournamentSummaryParseData Parse(List<string> strokes)
        {
            var data = NewSummary(Rooms.Pacific);
            int heroPlace = 0;
            foreach (var stroke in strokes.Select(x => x.Trim()))
            {
                if (stroke.StartsWith("Tournament ID:", StringComparison.Ordinal))
                    data.TournamentId = new StringReader(stroke).ReadLong() ?? 0;
                else if (stroke.StartsWith("Buy-In:", StringComparison.Ordinal))
                    ReadBuyIn(data, stroke.Substring("Buy-In:".Length));
                else if (stroke.StartsWith("Players:", StringComparison.Ordinal))
                    data.TotalPlayers = new StringReader(stroke).ReadInt() ?? 0;
                else if (stroke.StartsWith("Tournament started:", StringComparison.Ordinal))
                    data.StartDate = ReadDateAfter(stroke, "started:", "dd MM yyyy HH:mm:ss");
                else if (stroke.StartsWith("You finished in", StringComparison.Ordinal))
                    heroPlace = ReadPlace(stroke);
                else if (stroke.Length > 0 && char.IsDigit(stroke[0]) && stroke.Contains(": "))
                {
                    // "2: Hero, $360": the nickname runs to the comma before the prize.
                    int colon = stroke.IndexOf(": ", StringComparison.Ordinal);
                    string rest = stroke.Substring(colon + 2);
                    int comma = rest.LastIndexOf(", ", StringComparison.Ordinal);
                    AddPlayer(data, comma == -1 ? rest : rest.Substring(0, comma), ReadPlace(stroke.Substring(0, colon)),
                        comma == -1 ? 0 : ReadAmount(rest.Substring(comma)));
                }
            }
            MarkHeroByPlace(data, heroPlace, 1);
            return data;
        }
    }

    /// <summary>
    /// The summary PokerTracker exports for a tournament of any room; it names no hero, so the
    /// players are taken by the hero names set for the room (IsImportedFromPT4):
    /// <code>
    /// PokerTracker Tournament Summary
    /// Site: PokerStars
    /// Tournament #: 123456789
    /// Started: 2020/01/15 18:00:00
    /// Buy-In: $10.00 + $1.00
    /// Total Players: 180
    /// Place: 1, PlayerOne ($540.00)
    /// Place: 2, Hero
    /// </code>
    /// </summary>
    public class PokerTrackerSummaryParser : TournamentSummaryParserBase
    {
        public override bool CanParse(string summaryText)
        {
            return TextStartsWith(summaryText, "PokerTracker Tournament Summary");
        }

        public override bool IsTournamentSummary(string fileName)
        {
            return fileName.IndexOf("Tournament Summary", StringComparison.OrdinalIgnoreCase) != -1;
        }

        public override TournamentSummaryParseData Parse(List<string> strokes)
        {
            var data = NewSummary(Rooms.Unrecognized);
            data.IsImportedFromPT4 = true;
            foreach (var stroke in strokes.Select(x => x.Trim()))
            {
                if (stroke.StartsWith("Site:", StringComparison.Ordinal))
                    data.Room = ReadRoom(stroke.Substring("Site:".Length));
                else if (stroke.StartsWith("Tournament #:", StringComparison.Ordinal))
                    data.TournamentId = new StringReader(stroke).ReadLong() ?? 0;
                else if (stroke.StartsWith("Started:", StringComparison.Ordinal))
                    data.StartDate = ReadDateAfter(stroke, "Started:", "yyyy/MM/dd H:mm:ss");
                else if (stroke.StartsWith("Buy-In:", StringComparison.Ordinal))
                    ReadBuyIn(data, stroke.Substring("Buy-In:".Length));
                else if (stroke.StartsWith("Total Players:", StringComparison.Ordinal))
                    data.TotalPlayers = new StringReader(stroke).ReadInt() ?? 0;
                else if (stroke.StartsWith("Place:", StringComparison.Ordinal) && stroke.Contains(","))
                {
                    // "Place: 1, PlayerOne ($540.00)": the prize in the last parentheses, if any.
                    int comma = stroke.IndexOf(',');
                    string rest = stroke.Substring(comma + 1).Trim();
                    int prizeStart = rest.EndsWith(")", StringComparison.Ordinal) ? rest.LastIndexOf(" (", StringComparison.Ordinal) : -1;
                    AddPlayer(data, prizeStart == -1 ? rest : rest.Substring(0, prizeStart), ReadPlace(stroke.Substring(0, comma)),
                        prizeStart == -1 ? 0 : ReadAmount(rest.Substring(prizeStart)));
                }
            }
            return data;
        }

        /// <summary>
        /// The room whose name or member name the site is, spaces and case aside ("Party Poker",
        /// "iPoker"); 888's names are Pacific's.
        /// </summary>
        private static Rooms ReadRoom(string site)
        {
            string name = site.Replace(" ", "").Trim();
            if (name.StartsWith("888", StringComparison.Ordinal))
                return Rooms.Pacific;
            return Enum.GetValues(typeof(Rooms)).Cast<Rooms>().FirstOrDefault(x =>
                string.Equals(x.ToString(), name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(x.FullName().Replace(" ", ""), name, StringComparison.OrdinalIgnoreCase));
        }
    }
}

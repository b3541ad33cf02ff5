using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// What the room parsers share. A room's class tells its text (CanParse) and reads it line by
    /// line in ParseHand, through StrokesReader and StringReader, recording what it reads with the
    /// helpers here in the form Hand.Process expects: blinds, antes and straddle as the players'
    /// flags and the hand's amounts (not as actions), each street's actions in order with the
    /// room's amounts, the board of each street whole, and the pots each player collected. The
    /// light parse is worked out from the full one.
    /// </summary>
    public abstract class HandHistoryParser : IHHParser
    {
        public abstract bool CanParse(StringBuilder hh, IList<string> strokes);

        /// <summary>
        /// Reads the hand into result; reader stands on the first line of the hand. The room's
        /// class binds the players to reader (BindPlayers) once it has read the seats.
        /// </summary>
        protected abstract void ParseHand(StrokesReader reader, HandParseResult result);

        /// <summary>
        /// Blank lines and a byte-order mark are left out before the room reads the text. Throws
        /// when the text holds no hand of two players or more.
        /// </summary>
        public HandParseResult Parse(StringBuilder hh, IList<string> strokes)
        {
            var result = new HandParseResult
            {
                Hh = hh,
                Room = ParserSelector.GetRoom(this),
                PlayersParseData = new List<PlayerParsedData>(),
                StreetsParseData = new List<StreetParsedData>()
            };
            result.HhFormatRoom = result.Room;

            List<string> lines = Lines(strokes ?? hh.GetStrokes()).ToList();
            if (lines.Count == 0)
                throw new InvalidHandDataException("The hand history is empty");

            ParseHand(new StrokesReader(lines, result), result);
            FillAntesPosted(result);

            if (result.PlayersParseData.Count < 2)
                throw new InvalidHandDataException($"Hand #{result.GameNumber} has {result.PlayersParseData.Count} players");

            if (result.StreetsParseData.Count == 0)
                StartStreet(result, Streets.Preflop, null);
            if (result.ContainsRunItTwice == true)
                result.FillRunItTwiceStreets(result.RunItTwiceStreet);

            return result;
        }

        /// <summary>
        /// The lines of the text that hold something, trimmed (of a byte-order mark too).
        /// </summary>
        protected static IEnumerable<string> Lines(IList<string> strokes)
        {
            return strokes.Select(x => x.Trim('\uFEFF', ' ', '\t', '\r')).Where(x => x.Length > 0);
        }

        public HandLightParseResult LightParse(StringBuilder hh, IList<string> strokes)
        {
            return HandLightParseResult.FromParseResult(Parse(hh, strokes));
        }

        public IHHParser Clone()
        {
            return (IHHParser)MemberwiseClone();
        }

        /// <summary>
        /// The street begins; board holds every board card dealt so far ("AhKd7c2s" on the turn).
        /// </summary>
        protected static void StartStreet(HandParseResult result, Streets street, string board)
        {
            result.StreetsParseData.Add(new StreetParsedData(street, street == Streets.Preflop ? null : board, new List<ActionParsedData>()));
        }

        /// <summary>
        /// An action on the current street (preflop when no street has begun yet). type is null
        /// for an all-in (or a capped bet) that the room writes without saying what it is.
        /// </summary>
        protected static ActionParsedData AddAction(HandParseResult result, PlayerParsedData player, ActionTypes? type,
            double? amount, bool isAllin = false, bool isCapped = false)
        {
            if (result.StreetsParseData.Count == 0)
                StartStreet(result, Streets.Preflop, null);

            StreetParsedData street = result.StreetsParseData.Last();
            var action = new ActionParsedData
            {
                Nickname = player.Nickname,
                Type = type,
                Amount = amount ?? 0,
                IsAllin = isAllin,
                IsCapped = isCapped,
                Street = street.Street
            };
            street.Actions.Add(action);
            return action;
        }

        /// <summary>
        /// An action as PokerStars and Winamax write it, the reader on its word: a raise as the
        /// total it reaches ("raises $0.20 to $0.30"), a call or a bet as what it adds, and
        /// " and is all-in" after it. A line of no action is left.
        /// </summary>
        protected static void ReadActionRaisedTo(StringReader line, PlayerParsedData player, HandParseResult result)
        {
            bool isAllin = line.ContainsNext(" and is all-in");
            var action = new ActionStrokeReader(player, line).ReadActionType().Action;
            if (action.Type == null)
                return;

            double? amount = action.Type == ActionTypes.Raise ? ReadAmount(line.SkipAfter(" to "))
                : action.Type == ActionTypes.Call || action.Type == ActionTypes.Bet ? ReadAmount(line) : null;
            AddAction(result, player, action.Type, amount, isAllin);
        }

        /// <summary>
        /// A posted blind. The first small and the first big blind of the hand are the ones in
        /// their seats; any later one is posted out of queue (a player joining or coming back).
        /// </summary>
        protected static void PostBlind(HandParseResult result, PlayerParsedData player, bool isBigBlind)
        {
            if (isBigBlind)
            {
                if (result.PlayersParseData.Any(x => x.PostedBigBlind == true))
                    player.PostedBigBlindOutOfQueue = true;
                else
                    player.PostedBigBlind = true;
            }
            else if (result.PlayersParseData.Any(x => x.PostedSmallBlind == true || x.PostedBigBlind == true))
                player.PostedSmallBlindOutOfQueue = true;
            else
                player.PostedSmallBlind = true;
        }

        /// <summary>
        /// The ante the player posted: the full one is the biggest posted (a short stack posts
        /// less).
        /// </summary>
        protected static void PostAnte(HandParseResult result, PlayerParsedData player, double amount)
        {
            result.Ante = Math.Max(result.Ante ?? 0, amount);
            player.PostedAnte = amount;
        }

        /// <summary>
        /// When one player alone posted the ante, it is a big blind ante, posted for the table:
        /// the others post none (PostedAnte 0). When each player posts his own, PostedAnte is left
        /// null: Hand.Process gives each the hand's ante, as far as his stack goes.
        /// </summary>
        private static void FillAntesPosted(HandParseResult result)
        {
            bool isBigBlindAnte = result.PlayersParseData.Count(x => x.PostedAnte != null) == 1;
            foreach (PlayerParsedData player in result.PlayersParseData)
                player.PostedAnte = isBigBlindAnte ? player.PostedAnte ?? 0 : (double?)null;
        }

        /// <summary>
        /// "Table 'Name' 6-max ... Seat #4 is the button", as PokerStars and Winamax write it: the
        /// name up to its closing quote (at nameEnd), the table size and the button's seat.
        /// </summary>
        protected static void ReadQuotedTable(StringReader table, int nameEnd, HandParseResult result)
        {
            string stroke = table.Stroke;
            table.SkipAfter('\'').ReadTableNameUntil(nameEnd);
            int max = stroke.IndexOf("-max", nameEnd, StringComparison.Ordinal);
            if (max != -1)
                result.TableSize = new StringReader(stroke).SkipTo(stroke.LastIndexOf(' ', max) + 1).ReadIntFromCurrent();
            table.SkipAfter("Seat #").ReadButtonSeatNumber();
        }

        /// <summary>
        /// The blinds from the stakes "$0.05/$0.10" at the reader's place, which ends after them.
        /// </summary>
        protected static void ReadBlinds(StringReader stakes, HandParseResult result)
        {
            SetBlinds(result, stakes.ReadDouble(), stakes.SkipAfter('/').ReadDouble());
        }

        /// <summary>
        /// The blinds; in a limit game the stakes are its bets, from which the blinds follow.
        /// </summary>
        protected static void SetBlinds(HandParseResult result, double small, double big)
        {
            if (result.IsLimit == true)
                result.FillBlinds(Fluent.LimitHoldemBlindsHelper.GetBlinds(big, small));
            else
            {
                result.SBAmount = small;
                result.BBAmount = big;
            }
        }

        protected static void PostStraddle(HandParseResult result, PlayerParsedData player, double amount)
        {
            player.PostedStraddle = true;
            result.Straddle = amount;
        }

        /// <summary>
        /// A pot (main, side or one run's) the player collected; a player's pots add up.
        /// </summary>
        protected static void Collect(PlayerParsedData player, double amount)
        {
            player.PotWonAtSd = ((player.PotWonAtSd ?? 0) + amount).RoundDeviation();
        }

        /// <summary>
        /// "Uncalled bet ($2) returned to Alice", as PokerStars and WPN write it.
        /// </summary>
        protected static void ReadUncalledBet(StringReader line, StrokesReader reader)
        {
            double amount = line.ReadDouble();
            line.SkipAfter("returned to ").ReadPlayer(reader.PlayersSorted).ReturnedBet = amount;
        }

        /// <summary>
        /// The cards of the first brackets from the reader's place on ("[Ah Kd]"); null when there
        /// are none or they aren't a Hold'em or Omaha hand. The reader ends after the brackets.
        /// </summary>
        protected static IPocketCards ReadPocketCards(StringReader reader)
        {
            if (!reader.ContainsNext('['))
                return null;
            return reader.SkipAfter('[').ReadUntil(']')?.TryParsePocketCards();
        }

        /// <summary>
        /// The cards of every bracket of the line, joined ("[Ah Kd 7c] [2s]" gives "AhKd7c2s").
        /// </summary>
        protected static string ReadAllBracketedCards(string line)
        {
            var cards = new StringBuilder();
            var reader = new StringReader(line);
            while (reader.ContainsNext('['))
                cards.Append(reader.SkipAfter('[').ReadUntil(']')?.RemoveSpaces());
            return cards.ToString();
        }

        /// <summary>
        /// The amount from the reader's place on, any currency sign skipped; null when no digit
        /// follows.
        /// </summary>
        protected static double? ReadAmount(StringReader reader)
        {
            if (!reader.HasCurrent || !reader.Stroke.Substring(reader.Index).Any(char.IsDigit))
                return null;
            return reader.ReadDouble();
        }

        /// <summary>
        /// The currency of the first amount ahead that carries a sign ("$0.05"); null when none.
        /// </summary>
        protected static Currencies? ReadCurrencyOfAmount(StringReader reader)
        {
            int index = reader.Index;
            reader.SkipUntilDigit();
            if (reader.Index > 0)
                reader.MoveBack(1);
            Currencies? currency = reader.HasCurrent ? reader.ReadCurrencyFromStart() : null;
            reader.SkipTo(index);
            return currency;
        }
    }
}

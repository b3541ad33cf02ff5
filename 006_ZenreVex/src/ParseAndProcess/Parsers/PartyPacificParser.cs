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
    /// The hand histories of PartyPoker and 888poker (Pacific), one family of text:
    /// <code>
    /// #Game No : 1234567890
    /// ***** ... Hand History for Game 1234567890 *****
    /// (stakes, game and date: each room its own)
    /// (table: each room its own)
    /// Seat 3 is the button
    /// Total number of players : 4/6
    /// Seat 1: Player1 ( $10.40 USD )
    /// Player5 posts small blind [$0.05 USD].
    /// ** Dealing down cards **
    /// Dealt to Hero [ Ah, Kd ]
    /// Hero raises [$0.30 USD]
    /// Player1 calls [$0.20 USD]
    /// ** Dealing Flop ** [ 7c, 8d, 2s ]
    /// ** Dealing Turn ** [ Qh ]
    /// </code>
    /// Amounts stand in brackets; a raise is written as the amount it adds, as are calls, bets and
    /// an all-in written without its kind (Hand.Process turns a raise into the total it reaches).
    /// A street's line names only its new cards. The room's class reads the header, the table and
    /// the pots won.
    /// </summary>
    public abstract class PartyPacificParser : HandHistoryParser
    {
        /// <summary>
        /// The line that opens a hand ("***** Hand History for Game"); the room's class tells it.
        /// </summary>
        protected abstract bool IsHandStart(string stroke);

        /// <summary> The stakes, game and date line. </summary>
        protected abstract void ReadGame(string stroke, HandParseResult result);

        /// <summary> The table line. </summary>
        protected abstract void ReadTable(string stroke, HandParseResult result);

        /// <summary>
        /// A line of the player's own that is none of the actions: the pot won, when it is the
        /// room's line of one.
        /// </summary>
        protected abstract void ReadPotWon(StringReader line, PlayerParsedData player);

        protected override void ParseHand(StrokesReader reader, HandParseResult result)
        {
            reader.SkipUntil(IsHandStart);
            if (!reader.HasCurrentStroke)
                throw new Helpers.InvalidHandDataException("No hand in the text", null);
            reader.Current.SkipAfter("for Game ").ReadGameNumber();
            ReadGame(reader.Next().Stroke, result);
            ReadTable(reader.Next().Stroke, result);

            while (reader.ReadStroke())
            {
                string stroke = reader.CurrentStroke;
                if (stroke.Contains(" is the button"))
                    reader.Current.ReadButtonSeatNumber();
                else if (stroke.StartsWith("Total number of players") && stroke.Contains("/"))
                    result.TableSize = reader.Current.SkipAfter('/').ReadIntFromCurrent();
                else if (stroke.StartsWith("Seat "))
                    break;
            }
            foreach (StringReader seat in reader.StartedWith("Seat "))
                ReadSeat(seat, result);
            reader.BindPlayers(result.PlayersParseData);

            string board = "";
            foreach (StringReader line in reader.NextStrokesUntilEnd())
            {
                string stroke = line.Stroke;
                if (stroke.StartsWith("** Dealing "))
                    board = ReadStreet(stroke, board, result);
                else if (stroke.StartsWith("Dealt to ") && stroke.Contains("["))
                    line.Skip("Dealt to ".Length).ReadHeroPlayer(reader.PlayersSorted).PocketCards = ReadCards(stroke).TryParsePocketCards();
                else
                {
                    PlayerParsedData player = line.ReadPlayer(reader.PlayersSorted);
                    if (player != null && line.Next(' '))
                        ReadPlayerLine(line.Skip(1), player, result);
                }
            }
        }

        /// <summary>
        /// "Seat 1: Player1 ( $10.40 USD )", perhaps followed by " is sitting out".
        /// </summary>
        private static void ReadSeat(StringReader seat, HandParseResult result)
        {
            string stroke = seat.Stroke;
            int stackEnd = stroke.LastIndexOf(')');
            PlayerParsedData player = new PlayerSeatReader().ReadPlayerOnSeat(new StringReader(stroke.Substring(0, stackEnd + 1)), true);
            player.IsSittingOut = stroke.Substring(stackEnd + 1).Contains("sitting out");
            result.PlayersParseData.Add(player);
        }

        /// <summary>
        /// "** Dealing down cards **" opens the preflop, "** Dealing Flop ** [ 7c, 8d, 2s ]" and
        /// the lines after it add their cards to the board.
        /// </summary>
        private static string ReadStreet(string stroke, string board, HandParseResult result)
        {
            string name = stroke.Substring("** Dealing ".Length).ToLowerInvariant();
            if (name.StartsWith("down cards"))
            {
                StartStreet(result, Streets.Preflop, null);
                return board;
            }

            Streets? street = name.StartsWith("flop") ? Streets.Flop : name.StartsWith("turn") ? Streets.Turn : name.StartsWith("river") ? Streets.River : (Streets?)null;
            if (street == null)
                return board;
            board += ReadCards(stroke);
            StartStreet(result, street.Value, board);
            return board;
        }

        /// <summary>
        /// "Alice " then a post, an action, shown cards or the room's pot won.
        /// </summary>
        private void ReadPlayerLine(StringReader line, PlayerParsedData player, HandParseResult result)
        {
            string rest = line.Stroke.Substring(line.Index);
            if (rest.StartsWith("posts "))
            {
                double posted = line.SkipAfter('[').ReadDouble();
                if (rest.Contains("dead"))
                {
                    // A returning player's small and big blind together.
                    player.PostedSmallBlindOutOfQueue = true;
                    player.PostedBigBlindOutOfQueue = true;
                }
                else if (rest.StartsWith("posts small blind") || rest.StartsWith("posts big blind"))
                    PostBlind(result, player, rest.StartsWith("posts big blind"));
                else if (rest.StartsWith("posts ante"))
                    PostAnte(result, player, posted);
                return;
            }

            if (rest.StartsWith("shows "))
            {
                player.PocketCards = ReadCards(rest).TryParsePocketCards() ?? player.PocketCards;
                return;
            }

            bool isAllin = rest.IndexOf("all-in", StringComparison.OrdinalIgnoreCase) != -1;
            var action = new ActionStrokeReader(player, line).ReadActionType().Action;
            if (action.Type == null && !isAllin)
            {
                line.SkipTo(line.Stroke.Length - rest.Length);
                ReadPotWon(line, player);
                return;
            }

            double? amount = action.Type == ActionTypes.Fold || action.Type == ActionTypes.Check ? null : ReadAmount(line.SkipAfter('['));
            AddAction(result, player, action.Type, amount, isAllin);
        }

        /// <summary>
        /// The cards of the first brackets of the line, joined ("[ 7c, 8d, 2s ]" gives "7c8d2s").
        /// </summary>
        private static string ReadCards(string stroke)
        {
            int start = stroke.IndexOf('[');
            int end = start == -1 ? -1 : stroke.IndexOf(']', start);
            return end == -1 ? "" : stroke.Substring(start + 1, end - start - 1).Replace(",", "").RemoveSpaces();
        }

        /// <summary>
        /// "NL Texas Hold'em", "PL Omaha", "FL ..." (PartyPoker) or "No Limit Holdem", "Pot Limit
        /// Omaha", "Fixed Limit ..." (888poker).
        /// </summary>
        protected static void ReadGameKind(string game, HandParseResult result)
        {
            result.IsOmaha = game.Contains("Omaha");
            result.IsPotLimit = game.Contains("PL ") || game.Contains("Pot Limit");
            result.IsLimit = game.Contains("FL ") || game.Contains("Fixed Limit") || (!game.Contains("NL ") && !game.Contains("No Limit") && !result.IsPotLimit.Value && game.Contains("Limit"));
        }
    }
}

/*
 * Turns one delimited text message from a side-software feed into a StartHand, Action or Deal data
 * object. Parse splits the message on the field separator, lets GetMessageType pick the kind from
 * the first field, and then reads the remaining fields by position. The number formats depend on
 * the SideSoftware value: when IsCaption() is true, amounts arrive as integer hundredths and the
 * table handle as hexadecimal. A static map filled by StartHand messages is where Action and Deal
 * messages later look up their table handle by game number.
 */
namespace ZenreVex.Hud
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using global::Common;
    using ZenreVex.Poker;
    using Microsoft.ApplicationInsights;
    using Microsoft.ApplicationInsights.Extensibility;

    /// <summary>
    ///     Parses incoming dynamic messages string to an object
    /// </summary>
    public class DynamicMessageParser
    {
        /// <summary>
        /// Separators at three levels: 31 splits the top-level fields, 30 splits the player list
        /// into seat entries, and 29 splits one seat entry into its subfields.
        /// </summary>
        private const char MsgSplitToken = (char) 31;
        private const char MsgStrokesSplitToken = (char) 30;
        private const char MsgStrokesSubdivider = (char) 29;

        /// <summary>
        /// Static and shared by all calls, this maps each game number seen in a StartHand message
        /// to its table handle.
        /// </summary>
        private static Dictionary<long, IntPtr> handToTableHwnd = new Dictionary<long, IntPtr>();

        private char streetSplitSrc;

        /// <summary>
        ///     Parse a dynamic message to an object
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="sideSoftware"></param>
        /// <returns></returns>
        /// <exception cref="InvalidDataException"></exception>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="NotImplementedException"></exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IDynamicMessageData Parse(string msg, SideSoftware sideSoftware)
        {
            // Every field is read by index, so a message with fewer fields than its type expects
            // throws ArgumentOutOfRangeException from the list indexer.
            var parts = msg.Split(MsgSplitToken).ToList();
            var messageType = GetMessageType(parts[0]);
            switch (messageType)
            {
                // When IsCaption() is true, the handle is parsed as hexadecimal and blinds and
                // ante as integer hundredths, so "250" gives 2.5; otherwise they are parsed as
                // invariant-culture decimals.
                case DynamicMessageTypes.StartHand:
                    // Dynamic (StartHand) message: [MsgType (see DynamicMessageTypes)]\x1F[GameID (HandID)]\x1F[(0x)HudWindow]\x1F[SB amount]\x1F[BB amount]\x1F[Ante amount]\x1F[MaxPlayer (tablesize)]\x1F[Heroname (Caption only)]\x1F[PlayerList ([seatdata]\x1E[seatdata]\x1E..)]
                    // seatdata:             [Seatnumber]\x1D[nickname]\x1D[stack amount]\x1D[position]\x1D[is in hand]
                    var startHandMessage = new StartHandMessageData
                    {
                        Type = DynamicMessageTypes.StartHand,
                        GameNumber = Convert.ToInt64(parts[1]),
                        TableHwnd = sideSoftware.IsCaption() ? new IntPtr(Int64.Parse(parts[2], NumberStyles.HexNumber)) : new IntPtr(Int64.Parse(parts[2])),
                        SBAmount = sideSoftware.IsCaption() ? parts[3].ToInt() / 100d : Convert.ToDouble(parts[3], CultureInfo.InvariantCulture),
                        BBAmount = sideSoftware.IsCaption() ? parts[4].ToInt() / 100d : Convert.ToDouble(parts[4], CultureInfo.InvariantCulture),
                        Ante = sideSoftware.IsCaption() ? parts[5].ToInt() / 100d : Convert.ToDouble(parts[5], CultureInfo.InvariantCulture),
                        TableSize = Convert.ToInt32(parts[6]),
                        OriginalMessage = msg
                    };
                    // Only the IsCaption() form has a hero-name field, which moves the player list
                    // from index 7 to index 8.
                    if (sideSoftware.IsCaption())
                    {
                        startHandMessage.Heroname = parts[7];
                    }

                    // Empty entries, such as one left by a trailing separator, are skipped, and
                    // seats for which ParsePlayer returns null are left out of the list.
                    foreach (var s in parts[sideSoftware.IsCaption()
                            ? 8
                            : 7].Split(MsgStrokesSplitToken).Where(x => !String.IsNullOrEmpty(x)))
                    {
                        var p = ParsePlayer(s, sideSoftware);
                        if (p != null)
                        {
                            startHandMessage.Players.Add(p);
                        }
                    }

                    if (sideSoftware.IsCaption())
                    {
                        // Adds the ante to each parsed player's starting stack, so 100 with an
                        // ante of 0.5 becomes 100.5; this has to run after the player loop so that
                        // every player is covered.
                        if (startHandMessage.Ante > 0)
                        {
                            startHandMessage.Players.ForEach(x => x.InitialStacksize += startHandMessage.Ante);
                        }
                    }

                    // Dictionary.Add throws ArgumentException if a StartHand for the same game
                    // number was already parsed, and entries are never removed here.
                    handToTableHwnd.Add(startHandMessage.GameNumber, startHandMessage.TableHwnd);
                    return startHandMessage;

                case DynamicMessageTypes.Action:
                    // Dynamic (Action) message: [MsgType (see DynamicMessageTypes)]\x1F[GameID (HandID)]\x1F[Nickname]\x1F[Action ID: 2 = Call, 4 = Raise, 1 = Fold, 16 = Bet, 8 = Check]\x1F[Bet amount]
                    var actionMessage = new ActionMessageData
                    {
                        Type = DynamicMessageTypes.Action,
                        GameNumber = Convert.ToInt64(parts[1]),
                        Nickname = parts[2].Trim(),
                        ActionType = getActionType(parts[3]),
                        OriginalMessage = msg
                    };
                    // The nickname is checked after trimming, so a name made only of spaces is
                    // rejected too.
                    if (String.IsNullOrWhiteSpace(actionMessage.Nickname))
                    {
                        throw new InvalidDataException(
                            $"Can't read nickname from dynamic action message = '{msg}'");
                    }

                    actionMessage.TableHwnd = handToTableHwnd.GetValue(actionMessage.GameNumber);
                    // Post and Check skip the amount field and leave BetAmount at its default; for
                    // other actions, an empty or whitespace amount counts as 0.
                    if (actionMessage.ActionType != ActionTypes.Post && actionMessage.ActionType != ActionTypes.Check)
                    {
                        actionMessage.BetAmount = String.IsNullOrWhiteSpace(parts[4])
                            ? 0
                            : (sideSoftware.IsCaption()
                                ? parts[4].ToInt() / 100d
                                : Convert.ToDouble(parts[4], CultureInfo.InvariantCulture));
                    }

                    return actionMessage;

                // The street field is offset by two when cast to Streets, so "1" becomes
                // (Streets)3.
                case DynamicMessageTypes.Deal:
                    // Dynamic (Deal) message: [MsgType (see DynamicMessageTypes)]\x1F[GameID (HandID)]\x1F[Street]\x1F[Cards]\x1F[Cards]..
                    var dealMessage = new DealMessageData
                    {
                        Type = DynamicMessageTypes.Deal,
                        GameNumber = Convert.ToInt64(parts[1]),
                        Street = (Streets) (Convert.ToInt32(parts[2]) + 2),
                        OriginalMessage = msg
                    };

                    dealMessage.TableHwnd = handToTableHwnd.GetValue(dealMessage.GameNumber);

                    // Starts as null, so a message with no card fields leaves it null; once any
                    // field is appended, C# concatenation treats the null as empty and joins the
                    // trimmed card fields into one string.
                    string cardsStr = null;
                    for (var i = 3; i < parts.Count; i++)
                    {
                        cardsStr += parts[i].Trim();
                    }

                    // For these two sources, the received cards are discarded and a fixed string
                    // per street is used instead: three cards on the flop and one card otherwise.
                    if (sideSoftware == SideSoftware.PacificCaption || sideSoftware == SideSoftware.FullTiltCaption)
                    {
                        switch (dealMessage.Street)
                        {
                            case Streets.Flop:
                                cardsStr = "AsAdAh";
                                break;

                            case Streets.Turn:
                                cardsStr = "Ac";
                                break;

                            default:
                                cardsStr = "2c";
                                break;
                        }
                    }

                    if (sideSoftware == SideSoftware.WPNTools || sideSoftware == SideSoftware.IPokerTools)
                    {
                        // Rewrites a two-character ten into the one-character rank, so "10h"
                        // becomes "Th" and a single card has length 2 for the check below.
                        cardsStr = cardsStr?.Replace("10", "T");
                    }

                    // Only a single two-character card or a flop string is parsed; any other
                    // length off the flop adds no board cards, so "KdQc" on the turn is ignored.
                    if (cardsStr != null && (cardsStr.Length == 2 || dealMessage.Street == Streets.Flop))
                    {
                        // Null characters are removed before GetCards parses the string, and a
                        // null or empty result leaves NewBoardCards unchanged.
                        var cards = cardsStr.Trim().Remove("\0").GetCards();
                        if (cards?.Count > 0)
                        {
                            dealMessage.NewBoardCards.AddRange(cards);
                        }
                    }

                    return dealMessage;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <exception cref="ArgumentException">stroke can't be parsed</exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DynamicMessageTypes GetMessageType(string stroke)
        {
            // Matching is exact and case-sensitive; any other first field, including an empty one,
            // throws ArgumentException carrying that text.
            if (stroke == "StartHand")
            {
                return DynamicMessageTypes.StartHand;
            }
            if (stroke == "Action")
            {
                return DynamicMessageTypes.Action;
            }
            if (stroke == "Deal")
            {
                return DynamicMessageTypes.Deal;
            }
            throw new ArgumentException(stroke);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static PlayerMessageData ParsePlayer(string s, SideSoftware sw)
        {
            // seatdata:             [Seatnumber]\x1D[nickname]\x1D[stack amount]\x1D[position]\x1D[is in hand]
            var stroke = s.Split(MsgStrokesSubdivider).ToList();
            var pair = new PlayerMessageData();
            // Seat numbers arrive zero-based and are stored one-based, so "0" becomes seat 1; this
            // runs before the EmptySeat check.
            pair.SeatNmb = stroke[0].ToInt() + 1;

            // A seat named EmptySeat yields null, and Parse drops it from the player list.
            if (stroke[1] == "EmptySeat")
            {
                return null;
            }

            pair.Nickname = stroke[1].Trim();
            // An entry with only a seat and a nickname is taken as a sitting-out player with no
            // stack or position.
            if (stroke.Count == 2)
            {
                pair.IsSittingOut = true;
                return pair;
            }
            else
            {
                // Entries with three or four subfields are incomplete and are discarded by
                // returning null.
                if (stroke.Count < 5)
                {
                    return null;
                }

                pair.InitialStacksize = sw.IsCaption()
                    ? stroke[2].ToInt() / 100d
                    : Convert.ToDouble(stroke[2], CultureInfo.InvariantCulture);
                // A stack of -1, compared within 0.000001, is replaced by 1.0.
                if (pair.InitialStacksize.IsAlmostEqual(-1, 0.000001))
                {
                    pair.InitialStacksize = 1.0;
                }

                // With IsCaption() true, a position of "-1" drops the player; other sources pass
                // that value to getPositionFromInt.
                if (sw.IsCaption() && stroke[3] == "-1")
                {
                    return null;
                }

                pair.Position = getPositionFromInt(stroke[3]);
                // The in-hand flag counts as set when the field contains a "1" anywhere; players
                // not in the hand are returned before the nickname check.
                pair.IsSittingOut = !stroke[4].Contains("1");
                if (pair.IsSittingOut)
                {
                    return pair;
                }
            }

            // Only players still in the hand reach this check, so an empty nickname throws only
            // for them.
            if (String.IsNullOrWhiteSpace(pair.Nickname))
            {
                throw new InvalidDataException($"Can't read nickname from dynamic message stroke = '{s}'");
            }

            return pair;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ActionTypes getActionType(string actionStr)
        {
            // Maps the numeric action codes listed in Parse; a lone null character is also read as
            // Fold, and any other code throws ArgumentException.
            switch (actionStr)
            {
                case "\0":
                case "1":
                    return ActionTypes.Fold;

                case "2":
                    return ActionTypes.Call;

                case "4":
                    return ActionTypes.Raise;

                case "8":
                    return ActionTypes.Check;

                case "16":
                    return ActionTypes.Bet;
            }

            throw new ArgumentException("in getActionType");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Positions getPositionFromInt(string posI)
        {
            // Turns the position index into a single-bit flag value, so "0" gives 1 and "3" gives
            // 8.
            return (Positions) (1 << posI.ToInt());
        }
    }
}

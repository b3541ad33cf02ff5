/*
 * A light parsed form of a hand, holding its text, room, game number, date and players. It is
 * built either from a live Hand or from a full HandParseResult, and its players can be looked up
 * by nickname.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class HandLightParseResult
    {
        /// <summary>
        /// A public field, not a property. Each factory fills it with a new list.
        /// </summary>
        public List<PlayerLightParseData> PlayersParseData;

        public StringBuilder HH { get; set; }

        public Rooms Room { get; set; }

        public long GameNumber { get; set; }

        public DateTime? DatePlayed { get; set; }

        /// <summary>
        /// Only FromParseResult sets this; it stays null for a hand built by FromLiveHand.
        /// </summary>
        public Rooms? HhFormatRoom { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLightParseResult FromLiveHand(Hand hand, StringBuilder hh)
        {
            if (hand == null)
            {
                throw new ArgumentNullException(nameof(hand));
            }

            if (hh == null)
            {
                throw new ArgumentNullException(nameof(hh));
            }

            // The date is taken as the Hand holds it, with no shift here, and every player of the
            // hand is kept.
            return new HandLightParseResult
            {
                HH = hh,
                Room = hand.Room,
                GameNumber = hand.GameNumber,
                DatePlayed = hand.DatePlayed,
                PlayersParseData = hand.Players.Select(x => PlayerLightParseData.FromLivePlayerInfo(x, hand)).ToList()
            };
        }

        /// <summary>
        /// From a parsed hand history, as it is stored: the room the hand was played in (planet
        /// converter tables named by their room), the time shifted as Hand.Process shifts it, and
        /// the players dealt in (a cash player sitting out without a blind isn't).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLightParseResult FromParseResult(HandParseResult parsed)
        {
            // Runs before the object is built, so Room and HhFormatRoom are read after it.
            parsed.CheckPlanetConverter();
            return new HandLightParseResult
            {
                HH = parsed.Hh,
                Room = parsed.Room,
                HhFormatRoom = parsed.HhFormatRoom,
                GameNumber = parsed.GameNumber,
                DatePlayed = parsed.DatePlayed == null ? (DateTime?)null : TimeShiftHelper.GetShifted(parsed.DatePlayed.Value, parsed.Room),
                PlayersParseData = parsed.PlayersParseData
                    .Where(x => parsed.IsTourney == true || x.IsSittingOut != true || x.PostedSmallBlind == true || x.PostedBigBlind == true
                                || x.PostedSmallBlindOutOfQueue == true || x.PostedBigBlindOutOfQueue == true)
                    .Select(x => PlayerLightParseData.FromParsedData(x, parsed))
                    .ToList()
            };
        }

        /// <summary>
        /// Matches the nickname exactly and case-sensitively. On duplicates the first player wins;
        /// the result is null when there is no match.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerLightParseData GetPlayerData(string nickname)
        {
            return PlayersParseData.FirstOrDefault(x => x.Nickname == nickname);
        }
    }
}

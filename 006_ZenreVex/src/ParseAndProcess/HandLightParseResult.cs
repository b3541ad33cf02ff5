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
        public List<PlayerLightParseData> PlayersParseData;

        public StringBuilder HH { get; set; }

        public Rooms Room { get; set; }

        public long GameNumber { get; set; }

        public DateTime? DatePlayed { get; set; }

        public Rooms? HhFormatRoom { get; set; }

        /// <summary>
        /// Both arguments are required. HH keeps the builder instance passed in, so later appends
        /// to it show here. HhFormatRoom is left null.
        /// </summary>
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
        /// Case-sensitive exact match. The first entry wins on duplicate nicknames, and null is
        /// returned when none matches. PlayersParseData must already be set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerLightParseData GetPlayerData(string nickname)
        {
            return PlayersParseData.FirstOrDefault(x => x.Nickname == nickname);
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    public static class RoomsHelper
    {
        /// <summary>
        /// Every value of Rooms, in declaration order. A room list holding RoomsCount rooms holds
        /// them all.
        /// </summary>
        public static readonly List<Rooms> AllRooms = EnumHelper.GetValues<Rooms>().ToList();

        public static int RoomsCount => AllRooms.Count;
    }
}

/*
 * Keeps a list of per-room options and answers lookups by room, plus one flag for showing the HUD
 * on the sides of the table. Every getter finds the matching RoomOptions entry and passes one of
 * its values through. The preferred seat lookup uses the option for the exact table size, else the
 * nearest size.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;

#endregion

namespace ZenreVex.Config
{
    /// <summary>
    /// The settings of each room: hero name, preferred seats, time shift. Rooms without options
    /// have no hero name and no custom time shift.
    /// </summary>
    [ProtoContract]
    public class ConfigRooms : SingleFileObject<ConfigRooms>
    {
        private static ConfigRooms instance;

        [ProtoMember(1)]
        public List<RoomOptions> RoomsOptions = new List<RoomOptions>();

        [ProtoMember(2)]
        public bool ShowHudOnSidesOfTable;

        public static ConfigRooms I => instance ?? (instance = new ConfigRooms().Load());

        /// <summary>
        /// These getters return null when the room has no options entry; the time shift is also
        /// null when it is unset.
        /// </summary>
        public string GetHeroname(Rooms room) => GetRoomOptions(room)?.HeroName;

        public int? GetCustomTimeShiftHours(Rooms room) => GetRoomOptions(room)?.CustomTimeZoneShiftHrs;

        public string GetLiveHandsSavingDirectory(Rooms room) => GetRoomOptions(room)?.LiveHandsSavingDirectory;

        /// <summary>
        /// 0 when the room has no seat options.
        /// </summary>
        public int GetPreferedSeat(int tableSize, Rooms room)
        {
            RoomOptions options = GetRoomOptions(room);
            // The lifted comparison is false when options or SeatOptions is null, so those cases
            // also give 0.
            return options?.SeatOptions?.Count > 0 ? options.GetPreferedSeat(tableSize) : 0;
        }

        /// <summary>
        /// If several entries share a room, only the first one counts; a null list gives null.
        /// </summary>
        private RoomOptions GetRoomOptions(Rooms room) => RoomsOptions?.FirstOrDefault(x => x.Room == room);
    }

    [ProtoContract]
    [ViewModel(typeof(PreferedSeatOptionViewModel))]
    public class PreferedSeatOption
    {
        [ProtoMember(1)]
        public int TableSize;

        [ProtoMember(2)]
        public int PreferedSeat;
    }

    [ProtoContract]
    public class RoomOptions
    {
        [ProtoMember(1)]
        public Rooms Room;

        [ProtoMember(2)]
        public string HeroName;

        [ProtoMember(3)]
        public List<PreferedSeatOption> SeatOptions;

        [ProtoMember(4)]
        public int? CustomTimeZoneShiftHrs;

        [ProtoMember(5)]
        public string LiveHandsSavingDirectory;

        public int GetPreferedSeat(int tableSize)
        {
            // An exact table size wins, else the nearest one: with options for 6 and 9 seats and a
            // table of 8, the distances are 2 and 1, so the 9-seat option is used. The caller
            // invokes this only when SeatOptions has items.
            var seatOption = SeatOptions.FirstOrDefault(x => x.TableSize == tableSize) ?? SeatOptions.WithMinValue(x => Math.Abs(x.TableSize - tableSize)); ;
            return seatOption.PreferedSeat;
        }
    }
}

#region

using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Config.EnumConfigs;
using ZenreVex.Poker;
using ProtoBuf;

#endregion

namespace ZenreVex.Config
{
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

        /// <summary>
        /// Null means no custom time zone shift is set.
        /// </summary>
        [ProtoMember(4)]
        public int? CustomTimeZoneShiftHrs;

        [ProtoMember(5)]
        public string LiveHandsSavingDirectory;

        /// <summary>
        /// When no option matches the table size exactly, the option with the closest size is used.
        /// For example, with options for 6 and 9, a table of 8 uses the 9 option. SeatOptions must
        /// contain at least one entry.
        /// </summary>
        public int GetPreferedSeat(int tableSize)
        {
            var seatOption = SeatOptions.FirstOrDefault(x => x.TableSize == tableSize) ?? SeatOptions.WithMinValue(x => Math.Abs(x.TableSize - tableSize)); ;
            return seatOption.PreferedSeat;
        }
    }
}

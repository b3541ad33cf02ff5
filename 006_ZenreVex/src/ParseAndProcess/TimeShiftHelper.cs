/*
 * Shifts hand timestamps by a whole number of hours per room. GetShifted takes the room's custom
 * shift from ConfigRooms, or GetDefaultTimeShift when there is none, and caches it in _shiftsCache
 * under a lock. The static constructor subscribes to the ConfigRooms SingletonChanged event, so a
 * configuration change empties the cache and the shifts are looked up again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZenreVex.Poker;
using Common;
using Common.CompositeEvents;
using static Common.Workflow;
using ZenreVex.Config;

namespace ZenreVex.ParseAndProcess
{
    public class TimeShiftHelper
    {
        /// <summary>
        /// Key - Room
        /// Value - Shift in hours
        /// </summary>
        public static Dictionary<Rooms, int> _shiftsCache;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static TimeShiftHelper()
        {
            _shiftsCache = new Dictionary<Rooms, int>();

            EventAggregator.GetEvent<SingletonChanged<ConfigRooms>>().Subscribe(x => ClearCache());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ClearCache()
        {
            lock (_shiftsCache)
                _shiftsCache.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime GetShifted(DateTime datePlayed, Rooms room)
        {
            int shift;
            // The lock spans both lookup and insert, so two threads cannot both add the same room,
            // which would make Add throw.
            lock (_shiftsCache)
            {
                if (!_shiftsCache.TryGetValue(room, out shift))
                {
                    int? customShift = ConfigRooms.I.GetCustomTimeShiftHours(room);
                    shift = customShift ?? GetDefaultTimeShift(room);
                    _shiftsCache.Add(room, shift);
                }
            }

            return datePlayed.AddHours(shift);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetDefaultTimeShift(Rooms room)
        {
            switch (room)
            {
                case Rooms.PokerStars:
                case Rooms.IPoker:
                {
                    // For PokerStars and IPoker, this uses the machine's current UTC offset
                    // rounded to hours, e.g. +2:00 gives 2. Through GetShifted, this value stays
                    // cached until the configuration event clears it.
                    TimeSpan timeSpan = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
                    return (int)timeSpan.TotalHours.Rounded();
                }
            }

            // Every other room gets a shift of zero.
            return 0;
        }
    }
}

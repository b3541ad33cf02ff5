using System;
using System.Collections.Generic;
using Common;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Remembers the table window of every hand whose dynamic messages arrived
    /// (DynamicNewHandReceived), so a hand imported later from its history can be put back on its
    /// table by game number.
    /// </summary>
    public class TableByGamenumberProvider
    {
        private readonly Dictionary<long, IntPtr> _tableHwnds = new Dictionary<long, IntPtr>();

        private readonly object _locker = new object();

        public TableByGamenumberProvider()
        {
            Workflow.EventAggregator.GetEvent<DynamicNewHandReceived>().Subscribe(OnDynamicNewHandReceived, true);
        }

        private void OnDynamicNewHandReceived(DynamicHandData data)
        {
            lock (_locker)
            {
                _tableHwnds[data.GameNumber] = data.TableHwnd;
            }
        }

        /// <summary>
        /// The table window of the hand, or null when no dynamic messages of it were seen.
        /// </summary>
        public IntPtr? GetTableHwnd(long gameNumber)
        {
            lock (_locker)
            {
                IntPtr tableHwnd;
                return _tableHwnds.TryGetValue(gameNumber, out tableHwnd) ? tableHwnd : (IntPtr?)null;
            }
        }
    }
}

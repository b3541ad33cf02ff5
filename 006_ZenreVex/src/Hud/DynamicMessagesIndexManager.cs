/*
 * Keeps a static counter per table handle that GetIndexOnTable increments and returns on each
 * call, so the first call for a handle yields 1, the next yields 2, and counts are never reset.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.Hud
{
    public class DynamicMessagesIndexManager
    {
        private static readonly Dictionary<IntPtr, int> IndexByTable = new Dictionary<IntPtr, int>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetIndexOnTable(IntPtr tableHwnd)
        {
            if (!IndexByTable.ContainsKey(tableHwnd))
            {
                IndexByTable.Add(tableHwnd, 1);
            }
            else
            {
                IndexByTable[tableHwnd]++;
            }

            return IndexByTable[tableHwnd];
        }
    }
}

/*
 * Holds one table window's handle, telemetry and open and close times, and tests whether a moment
 * lies inside that span.
 */
using System;

namespace ZenreVex.Hud
{
    public class PlayedTableData
    {
        public IntPtr Hwnd;

        public TableTelemetryData TelemetryData;

        public DateTime OpenedDate;

        public DateTime ClosedDate;

        public bool WasOpened(DateTime dateTime)
        {
            // There is a 10 ms margin at each end, and a default ClosedDate counts as still open:
            // if the table opened at T, a check at T+5 ms gives false and one at T+10 ms gives
            // true.
            if (OpenedDate.AddMilliseconds(10) <= dateTime)
            {
                if (ClosedDate == default(DateTime))
                    return true;

                if (dateTime < ClosedDate.AddMilliseconds(-10))
                    return true;
            }

            return false;
        }
    }
}

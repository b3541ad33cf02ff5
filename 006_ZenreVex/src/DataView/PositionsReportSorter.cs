/*
 * Orders WinningsReportRow items by the Positions value taken from each row's Title, in the
 * direction held by SortDirection, with Straddle always kept first.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using System.Collections;
using System.ComponentModel;

namespace ZenreVex.DataView
{
    public class PositionsReportSorter : ICustomSorter, IComparer
    {
        #region ICustomSorter Members

        private ListSortDirection _sortDirection;

        public ListSortDirection SortDirection
        {
            get { return _sortDirection;}
            set { _sortDirection = value; }
        }

        #endregion

        #region IComparer Members

        public int Compare(object x, object y)
        {
            Positions positionX = ((WinningsReportRow)x).Title.Cast<Positions>();
            Positions positionY = ((WinningsReportRow)y).Title.Cast<Positions>();

            if (positionX == positionY)
            {
                return 0;
            }

            // Straddle is checked before the direction, so it leads in both ascending and
            // descending order; two straddles have already returned 0 above.
            if (positionX == Positions.Straddle)
            {
                return -1;
            }

            if (positionY == Positions.Straddle)
            {
                return 1;
            }
                
            // Distinct positions never compare equal, so the result here is always 1 or -1, with
            // the sign flipped for descending.
            if (SortDirection == ListSortDirection.Ascending)
            {
                return positionX > positionY ? 1 : -1;
            }

            return positionX > positionY ? -1 : 1;
        }

        #endregion
    }
}

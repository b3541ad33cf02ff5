/*
 * Compares two hands by NetWon, using the same direction rule as the other hand sorters in this
 * folder, with SortDirection read on each call.
 */
namespace ZenreVex.DataView
{
    using System.Collections;
    using System.ComponentModel;
    using Common;

    public class HandsInTabNetWonSorter : ICustomSorter, IComparer
    {
        private ListSortDirection sortDirection;

        /// <summary>
        /// Arguments that are not HandInTabsData make the casts throw. Equal NetWon values give
        /// zero in either direction.
        /// </summary>
        public int Compare(object x, object y)
        {
            HandInTabsData hand1 = (HandInTabsData)x;
            HandInTabsData hand2 = (HandInTabsData)y;
            return this.SortDirection == ListSortDirection.Descending ? hand1.NetWon.CompareTo(hand2.NetWon) : hand2.NetWon.CompareTo(hand1.NetWon);
        }

        public ListSortDirection SortDirection
        {
            get { return this.sortDirection; }
            set { this.sortDirection = value; }
        }
    }
}

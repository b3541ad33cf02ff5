/*
 * Compares two hands by the date they were played, in the direction held in SortDirection, which
 * is read on each call.
 */
namespace ZenreVex.DataView
{
    using System.Collections;
    using System.ComponentModel;
    using Common;

    public class HandsInTabDatePlayerSorter : ICustomSorter, IComparer
    {
        private ListSortDirection sortDirection;

        /// <summary>
        /// Both arguments must be HandInTabsData, or the casts throw. With Descending, x's date is
        /// compared to y's, so an earlier x gives a negative result.
        /// </summary>
        public int Compare(object x, object y)
        {
            HandInTabsData hand1 = (HandInTabsData)x;
            HandInTabsData hand2 = (HandInTabsData)y;
            return this.SortDirection == ListSortDirection.Descending ? hand1.HandViewProps.Hand.DatePlayed.CompareTo(hand2.HandViewProps.Hand.DatePlayed) : hand2.HandViewProps.Hand.DatePlayed.CompareTo(hand1.HandViewProps.Hand.DatePlayed);
        }

        public ListSortDirection SortDirection
        {
            get { return this.sortDirection; }
            set { this.sortDirection = value; }
        }
    }
}

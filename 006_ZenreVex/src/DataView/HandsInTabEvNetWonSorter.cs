/*
 * Compares two hands by their EvNetWon value and flips the comparison by SortDirection, which is
 * read on each call.
 */
namespace ZenreVex.DataView
{
    using System.Collections;
    using System.ComponentModel;
    using Common;

    public class HandsInTabEvNetWonSorter : ICustomSorter, IComparer
    {
        private ListSortDirection sortDirection;

        /// <summary>
        /// With Descending, an EvNetWon of 5 for x against 8 for y gives a negative result. Any
        /// other direction gives a positive one.
        /// </summary>
        public int Compare(object x, object y)
        {
            HandInTabsData hand1 = (HandInTabsData)x;
            HandInTabsData hand2 = (HandInTabsData)y;
            return this.SortDirection == ListSortDirection.Descending ? hand1.EvNetWon.CompareTo(hand2.EvNetWon) : hand2.EvNetWon.CompareTo(hand1.EvNetWon);
        }

        public ListSortDirection SortDirection
        {
            get { return this.sortDirection; }
            set { this.sortDirection = value; }
        }
    }
}

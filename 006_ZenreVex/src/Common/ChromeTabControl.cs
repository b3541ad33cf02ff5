/*
 * Extends the tab control with reordering that rewrites the bound item list instead of the
 * generated tab items.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media.Animation;

using MaterialDalronexDesign;

namespace ZenreVex.Common
{
    public class ChromeTabControl : MaterialTabControl
    {
        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveTab(int fromIndex, int toIndex)
        {
            // Nothing happens unless ItemsSource is an IList.
            IList items = ItemsSource as IList;
            if (items == null || Items.Count ==0)
            {
                return;
            }
            
            if (fromIndex == toIndex)
            {
                return;
            }

            // toIndex counts positions in the list after the removal, so [A,B,C] with MoveTab(0,2)
            // becomes [B,C] and then [B,C,A].
            var movedItem = items[fromIndex];
            items.RemoveAt(fromIndex);
            items.Insert(toIndex, movedItem);
        }
        #endregion
    }
}

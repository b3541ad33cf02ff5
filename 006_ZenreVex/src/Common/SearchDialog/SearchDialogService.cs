/*
 * Opens a modal search-in-list dialog over the given items and returns the item the dialog yields.
 */
using Common;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ZenreVex.Common.SearchDialog
{
    public class SearchDialogService<T> where T : class, ISearchableItem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T ShowSearchDialog(string watermark, IEnumerable<T> itemsToSearch,
            System.Action<Window> applyStyleToWnd = null)
        {
            // The view gets a 12-unit margin on every side, and the optional callback is passed on
            // to style the dialog window.
            var result = new PopupHudEditor.DialogService().ShowDialog<T>(
                new SearchInListDialogViewModel<T>(watermark, itemsToSearch, false),
                new SearchInListDialogView().WithMargin(12, 12, 12, 12),
                applyStyleToWnd);

            return result;
        }
    }
}

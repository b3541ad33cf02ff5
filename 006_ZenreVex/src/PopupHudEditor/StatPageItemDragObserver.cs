/*
 * Handles the drag of one page item in the popup HUD editor, so the item can be dropped into
 * another popup's stat page. OnDragStarted must run first: it records the item's enclosing page
 * item, the outer page, the candidate popup items and the item's own descendants. Each OnDragDelta
 * chooses a target page from the item's center, stores it in hudContainer and sets
 * WantsReceiveItem on that page only. OnDragCompleted fits the item's bounds inside that target
 * and moves the item there in one undo transaction. Exceptions in every callback are logged and
 * not rethrown.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ZenreVex.PopupHudEditor
{
    public class StatPageItemDragObserver : IDragObserver
    {
        private readonly StatPageItemViewModel item;
        /// <summary>
        /// Descendants of the dragged item; these are skipped as targets, so the item cannot be
        /// dropped inside itself.
        /// </summary>
        private List<object> draggItemChildren;

        /// <summary>
        /// The last page in the item's parent chain, whose items are scanned for popup targets.
        /// </summary>
        private StatPageViewModel draggItemPage;

        /// <summary>
        /// Items whose content is a popup with a selected stat page, in reverse of GetAllItems
        /// order.
        /// </summary>
        private List<StatPageItemViewModel> pageItemsWithPopupHud;
        /// <summary>
        /// Nearest enclosing page item; null when the dragged item is not nested in one.
        /// </summary>
        private StatPageItemViewModel pageItem;
        private StatPageViewModel parentForPageItem;
        /// <summary>
        /// Target chosen by the latest OnDragDelta; null means the drop does not move the item.
        /// </summary>
        private StatPageViewModel hudContainer;
        private StatPageViewModel oldPage;

        public StatPageItemDragObserver(StatPageItemViewModel item)
        {
            this.item = item;
        }

        public void OnDragCompleted()
        {
            try
            {
                if (hudContainer != null)
                {
                    var x = hudContainer.FindParent<StatPageItemViewModel>();
                    // Without a parent page item the bounds are infinite, so only the minimum
                    // offset of 2 limits the position.
                    var validBounds = x?.GetBoundsRelativeToRoot().Shift(x.GetGapBetweenContent().Left, x.GetGapBetweenContent().Top) ?? new Rect(0, 0, double.PositiveInfinity, double.PositiveInfinity);
                    var draggedBounds = item.GetBoundsRelativeToRoot();

                    double xx = Math.Max(2, draggedBounds.X - validBounds.X);
                    double y = Math.Max(2, draggedBounds.Y - validBounds.Y);

                    // Keeps a 10-unit margin on the right: for a valid width of 200, item width 50
                    // and xx 170, 220 > 190, so xx becomes 140.
                    if (xx + draggedBounds.Width > validBounds.Width - 10)
                    {
                        xx = validBounds.Width - draggedBounds.Width - 10;
                    }

                    if (y + draggedBounds.Height > validBounds.Height - 10)
                    {
                        y = validBounds.Height - draggedBounds.Height - 10;
                    }

                    // The Max is applied again because an item wider than the target makes xx
                    // negative: width 300 in 200 gives -110, which becomes 2.
                    item.SetBounds(new Rect(Math.Max(2, xx), Math.Max(2, y), draggedBounds.Width, draggedBounds.Height));

                    var page = item.Parent as StatPageViewModel;
                    // The removal and the add share one transaction, so one undo restores the item
                    // to its old page.
                    using (new UndoTransaction(page.UndoRedoManager, ""))
                    {
                        page.RemoveItem(item);
                        hudContainer.AddItem(item, true).IsSelected = true;
                    }
                    // Turns off the drop highlight on the target once the move is done.
                    hudContainer.WantsReceiveItem = false;
                }
            }
            catch (Exception ee)
            {
                LogSessions.Editor.LogExceptionUnique(@"in StatPageItemDragObserver.OnDragCompleted", ee);
            }
        }

        public void OnDragStarted()
        {
            try
            {
                pageItem = item.GetAllParents().OfType<StatPageItemViewModel>().FirstOrDefault();

                if (pageItem != null)
                {
                    parentForPageItem = pageItem.GetAllParents().OfType<StatPageViewModel>().FirstOrDefault();
                }

                // Last throws when there is no parent page; the catch below logs it and the fields
                // stay unset.
                draggItemPage = item.GetAllParents().OfType<StatPageViewModel>().Last();

                pageItemsWithPopupHud = draggItemPage.GetAllItems().Where(x => x.Content is PopupViewModel popup && popup.SelectedStatPage != null).ToList();
                pageItemsWithPopupHud.Reverse();
                draggItemChildren = item.GetAllChildren().ToList();
            }
            catch (Exception e)
            {
                LogSessions.Editor.LogExceptionUnique(@"in StatPageItemDragObserver.OnDragStarted", e);
            }
        }

        public void OnDragDelta()
        {
            try
            {
                Point dragedItemCenter = item.GetBoundsRelativeToRoot().Center();
                hudContainer = null;

                // Skips the dragged item, its own enclosing page item and its descendants.
                foreach (var pageItemWithPopup in pageItemsWithPopupHud.Where(x => x != item && x != pageItem && !draggItemChildren.Contains(x)))
                {
                    Rect pageItemRectangle = pageItemWithPopup.GetVisibleBoundsRelativeToRoot();
                    PopupViewModel popupViewModel = pageItemWithPopup.Content.Cast<PopupViewModel>();

                    // The center must fall inside this popup but outside every popup item placed
                    // on its selected page, so a nested popup is not hidden by its container.
                    if (pageItemRectangle.Contains(dragedItemCenter) && popupViewModel.SelectedStatPage != null && popupViewModel.SelectedStatPage.StatPageItems.Where(x => x.Content is PopupViewModel).All(x =>
                        {
                            var currItemBounds = x.GetVisibleBoundsRelativeToRoot();
                            return !currItemBounds.Contains(dragedItemCenter);
                        }))
                    {
                        pageItemWithPopup.Content.Cast<PopupViewModel>().SelectedStatPage.WantsReceiveItem = true;
                        hudContainer = pageItemWithPopup.Content.Cast<PopupViewModel>().SelectedStatPage;
                        break;
                    }
                }

                // Moving out of the enclosing page item targets that item's parent page. For a
                // parent width of 100, a center x of 105 counts as outside, and so does a left or
                // top position below -10. This overrides any popup chosen above.
                if (pageItem != null)
                {
                    var x = item.Bounds.Center;
                    if (x.X > pageItem.Bounds.Width || x.Y > pageItem.Bounds.Height || item.Bounds.X < -10 || item.Bounds.Y < -10)
                    {
                        hudContainer = parentForPageItem;
                        hudContainer.WantsReceiveItem = true;
                    }
                }


                // Clears the highlight on every candidate page except the current target.
                pageItemsWithPopupHud.Select(x => x.Content)
                    .Cast<PopupViewModel>()
                    .Select(x => x.SelectedStatPage).NotEqual(hudContainer)
                    .ForEach(x => x.WantsReceiveItem = false);

                // Clears the parent page's highlight unless it is the target.
                if (!ReferenceEquals(parentForPageItem, hudContainer))
                {
                    if (parentForPageItem != null)
                    {
                        parentForPageItem.WantsReceiveItem = false;
                    }
                }
            }
            catch (Exception e)
            {
                LogSessions.Editor.LogException(@"in StatPageItemDragObserver.OnDragDelta", e);
            }
        }
    }
}

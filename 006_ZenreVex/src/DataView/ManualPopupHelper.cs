/*
 * Opens the main statistics popup as a topmost window whose content is a tab control built from a
 * logical tree. OpenMainPopup creates the MainPopupLogical and its window wrapper, links the
 * window and wrapper both ways, sets notes, position and popup flags, then calls InitializePopup
 * before showing the window. InitializePopup adds one tab item per stat page, builds the selected
 * tab's content at once and hands the other tabs' panels to the dispatcher at Background priority.
 * Later tab switches run InitializeTabItem, which builds whatever panels of that tab are still
 * missing.
 */
using System;
using System.CodeDom.Compiler;
using System.Linq;
using Common;
using Gurock.SmartInspect;

using ZenreVex.Common;
using ZenreVex.Model;
using MaterialDalronexDesign;
using System.Runtime.CompilerServices;
using TabControl = System.Windows.Controls.TabControl;
using TabItem = System.Windows.Controls.TabItem;

namespace ZenreVex.DataView
{
    public class ManualPopupHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Windows.Window OpenMainPopup(StatisticsViewData data,
            StatisticsViewContext context, Model.PopupProfile popupProfile, int firstSelectedTabIndex = 0)
        {
            // InitializePopup indexes Children by firstSelectedTabIndex, so with no stat pages
            // nothing is created and the caller receives null.
            if (popupProfile.Popup.StatPages.Count == 0)
            {
                LogSessions.Main.LogWarning("Trying to open popup with StatPages.Count == 0");
                return null;
            }

            MainPopupLogical popupLogical;

            popupLogical = new MainPopupLogical(data, context, popupProfile);

            var parentView = new PopupWindowLogical(popupLogical) { PinOnMoved = false };

            var window = ((System.Windows.Window)parentView.GetRootView())
                .ToForceGCOnClosed(GCHelper.CollectAndLog);

            window.Title = data.PlayerAliasKeyTitle;

            // GetLogicalView(window) and parentView.RootView then point at each other;
            // InitializePopup adds the tab control through parentView with the window as parent
            // view.
            parentView.RootView = window;
            ManualTreeHelper.SetLogicalView(window, parentView);

            SaveNotesInWindowHelper.SetEnabled(window, true);
            SaveNotesInWindowHelper.SetPlayer(window, data.PlayerAliasKey);

            WindowPositionHelper.SetToOpenNearMouseToFitMonitor(window, dx: -50, dy: -75);
            PopupHelper.SetIsMainPopup(window, true);
            PopupHelper.SetPlayerAliasKey(window, data.PlayerAliasKey);

            InitializePopup(window, parentView, popupLogical, firstSelectedTabIndex);

            window.Topmost = true;
            window.Show();

            return window;
        }

        #region Lazy methods

        
        /// <summary>
        /// Returns the tab control created for popupViewLogical; firstSelectedTabIndex must index
        /// both its Children and the control's Items. With three tabs and index 1, tab 1 is built
        /// synchronously, while tabs 0 and 2 get one Background-priority BuildVisualTree call per
        /// panel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Windows.FrameworkElement InitializePopup(System.Windows.FrameworkElement parentView,
            FrameworkElementLogical parentViewLogical, FrameworkElementLogical popupViewLogical,
            int firstSelectedTabIndex = 0)
        {
                var popupView = ManualTreeHelper.AddRootViewToParent(popupViewLogical, parentView, parentViewLogical);
                var popupTabControl = (TabControl)popupView;

                // Attached before the tab items are added, so every selection change of this
                // control goes through InitializeTabItem, which returns early for a null item.
                popupTabControl.SelectionChanged += (s, e) =>
                {
                    InitializeTabItem(popupTabControl.SelectedItem.Cast<TabItem>());
                };
                
                foreach (var statPageItemLogical in popupViewLogical.Children)
                {
                    // Each stat page gets only its tab view and its first child's view here;
                    // neither is populated or marked initialized.
                    var viewItem = ManualTreeHelper.AddRootViewToParent(statPageItemLogical, popupView,
                        popupViewLogical);

                    if (statPageItemLogical.FirstChild != null)
                    {
                        ManualTreeHelper.AddRootViewToParent(statPageItemLogical.FirstChild,
                            viewItem, statPageItemLogical);
                    }
                }

                var selectedTabLogical = popupViewLogical.Children[firstSelectedTabIndex];

                ManualTreeHelper.BuildVisualTree(popupView
                    .Cast<System.Windows.Controls.ItemsControl>()
                    .Items[firstSelectedTabIndex] as System.Windows.FrameworkElement,
                    selectedTabLogical.FirstChild);

                for (int i = 0; i < popupViewLogical.Children.Count; i++)
                {
                    // Чтобы не запускать построение дерева визуалов для выбранной вкладки ещё раз
                    if (i == firstSelectedTabIndex)
                        continue;

                    var child = popupViewLogical.Children[i];
                    var statPage = child.FirstChild.Cast<StatPageViewLogical>();
                    if (statPage == null || popupTabControl.Items.Count <= i)
                        continue;

                    var tabitemView = popupTabControl.Items[i].Cast<TabItem>().Content
                        .Cast<System.Windows.FrameworkElement>();

                    foreach (var panelLogical in statPage.Children)
                    {
                        // Whichever of this queued call and InitializeTabItem reaches a panel
                        // first builds it; the other finds IsInitialized set and does nothing.
                        DispatcherHelper.Invoke(() =>
                            ManualTreeHelper.BuildVisualTree(tabitemView, panelLogical),
                            System.Windows.Threading.DispatcherPriority.Background);
                    }
                }

                return popupView;
        }

        /// <summary>
        /// The tab item's logical view was attached by AddRootViewToParent; if its first child is
        /// not a StatPageViewLogical, nothing is built. Uses Normal priority, above the Background
        /// priority of the preloading in InitializePopup.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InitializeTabItem(TabItem tabItem)
        {
            if (tabItem == null)
                return;

            var statPageLogical = ManualTreeHelper.GetLogicalView(tabItem).FirstChild
                .Cast<StatPageViewLogical>();

            if (statPageLogical == null)
                return;

            var statPageRootView = (System.Windows.FrameworkElement)tabItem.Content;

            DispatcherHelper.Invoke(() => 
                ManualTreeHelper.BuildNotInitializedChildren(statPageRootView, statPageLogical),
                System.Windows.Threading.DispatcherPriority.Normal);
        }

        #endregion
    }
}

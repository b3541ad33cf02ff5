/*
 * Supplies the root view for a popup's logical element: a MaterialTabControl styled from the Popup
 * model, with child views added as tab items.
 */
using System.Windows.Controls;
using MaterialDalronexDesign;
using System;
using System.CodeDom.Compiler;
using Common;
using ZenreVex.Model;
using System.Windows;
using Gurock.SmartInspect;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using MenuItem = System.Windows.Controls.MenuItem;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
    public partial class PopupViewLogical : FrameworkElementLogical
    {
        /// <summary>
        /// Resolved from application resources on first use per instance; FindResource throws for a
        /// missing key, which surfaces on the first GetRootView.
        /// </summary>
        private readonly Lazy<Style> ManualPopupStyle = new Lazy<Style>(() =>
            (Style) Application.Current.FindResource("ManualPopupStyle"));

        readonly Lazy<Style> MainPopupTabItemSmallerTabsStyle = new Lazy<Style>(() =>
            (Style) Application.Current.FindResource("MainPopupTabItemSmallerTabsStyle"));

        private ZenreVex.Model.Popup popup;

        public ZenreVex.Model.Popup Popup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return popup; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { popup = value; }
        }

        /// <summary>
        /// Popup must be set first. Top maps to Dock.Top, LeftTop to Dock.Left and any other value
        /// to Dock.Bottom; Popup.Background feeds both the control background and the header brush.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override System.Windows.FrameworkElement GetRootView()
        {
            var tabControl = new MaterialTabControl
            {
                Background = Popup.Background.ToBrush(),
                TabStripPlacement = Popup.TabsPlacement == ZenreVex.Model.PopupTabsPlacement.Top
                    ? System.Windows.Controls.Dock.Top
                    : Popup.TabsPlacement == ZenreVex.Model.PopupTabsPlacement.LeftTop
                        ? System.Windows.Controls.Dock.Left
                        : System.Windows.Controls.Dock.Bottom,
                Style = ManualPopupStyle.Value,
                HeaderBackgroundBrush = Popup.Background.ToBrush(),
            };

            // Smaller tabs swap the item container style and shrink the selection marker to 2.
            if (Popup.IsSmallerTabsSize)
            {
                tabControl.ItemContainerStyle = MainPopupTabItemSmallerTabsStyle.Value;
                tabControl.SelectionMarkerSize = 2;
            }

            return tabControl;
        }

        /// <summary>
        /// rootView must be a TabControl, as GetRootView produces; otherwise the as cast yields
        /// null and Add throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AddChild(System.Windows.FrameworkElement rootView, System.Windows.FrameworkElement child)
        {
            (rootView as System.Windows.Controls.TabControl).Items.Add(child);
        }
    }
}

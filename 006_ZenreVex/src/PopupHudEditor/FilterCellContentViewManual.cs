/*
 * Shows a center-aligned text cell in the popup HUD editor with fixed sample text. Its font
 * options and horizontal and vertical alignment come one way from the data context that is present
 * at initialization.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ZenreVex.PopupHudEditor
{
    public class FilterCellContentViewManual : TextBlock
    {
        private StatCellContentViewModel<Filter> _dataContext;
        /// <summary>
        /// Caches the first successful cast of DataContext. If the cast gives null, nothing is
        /// cached, so the cast is tried again on the next access.
        /// </summary>
        private StatCellContentViewModel<Filter> ViewModel => _dataContext ?? (_dataContext = this.DataContext as StatCellContentViewModel<Filter>);

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            this.AlignToCenter();

            this.Text = "99";
            // Source is fixed to the DataContext object at initialization, so a DataContext
            // assigned later does not change these three bindings.
            this.SetBinding(FontOptions.ValueProperty, new Binding("FontOptions.Value") { Mode = BindingMode.OneWay, Source = DataContext });
            this.SetBinding(HorizontalAlignmentProperty, new Binding("HorizontalAlignment") { Mode = BindingMode.OneWay, Source = DataContext });
            this.SetBinding(VerticalAlignmentProperty, new Binding("VerticalAlignment") { Mode = BindingMode.OneWay, Source = DataContext });
        }
    }
}

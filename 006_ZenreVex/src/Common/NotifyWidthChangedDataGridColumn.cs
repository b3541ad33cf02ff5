/*
 * A template column that raises a parameterless event each time its ActualWidth property changes,
 * so code outside the column can follow its width.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    public class NotifyWidthChangedDataGridColumn : DataGridTemplateColumn
    {
        public event Action ActualWidthChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // The base call runs first so normal column property handling finishes before
            // listeners read ActualWidth.
            base.OnPropertyChanged(e);

            if (e.Property == ActualWidthProperty)
                ActualWidthChanged?.Invoke();
        }
    }
}

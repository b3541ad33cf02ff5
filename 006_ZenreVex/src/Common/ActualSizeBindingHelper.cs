/*
 * Mirrors the ActualWidth and ActualHeight of an element into attached properties that bindings
 * can use. Setting Enabled to true on an element hooks a size event, and each event copies the
 * current sizes into ActualWidth and ActualHeight. For a NotifyWidthChangedDataGridColumn only the
 * width is mirrored, through that column's ActualWidthChanged event. Only a change to true does
 * anything.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace ZenreVex.Common
{
    public class ActualSizeBindingHelper
    {
        static ActualSizeBindingHelper()
        {
            // Both size properties read 0.0 until the first size event copies a real value in.
            ActualWidthProperty = DependencyProperty.RegisterAttached("ActualWidth", typeof(double), typeof(ActualSizeBindingHelper), new PropertyMetadata(0.0));

            ActualHeightProperty = DependencyProperty.RegisterAttached("ActualHeight", typeof(double), typeof(ActualSizeBindingHelper), new PropertyMetadata(0.0));

            // OnEnabledChanged runs only when the value actually changes, so setting true twice in
            // a row hooks once, but false then true hooks a second handler.
            EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(ActualSizeBindingHelper), new PropertyMetadata(false, OnEnabledChanged));
        }

        public static readonly DependencyProperty ActualWidthProperty;
        
        public static readonly DependencyProperty ActualHeightProperty;

        public static readonly DependencyProperty EnabledProperty;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetActualWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(ActualWidthProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetActualWidth(DependencyObject obj, double value)
        {
            obj.SetValue(ActualWidthProperty, value);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetActualHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(ActualHeightProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetActualHeight(DependencyObject obj, double value)
        {
            obj.SetValue(ActualHeightProperty, value);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A change to false removes nothing, so handlers hooked earlier keep copying sizes.
            if ((bool)e.NewValue)
            {
                // A DataGrid column is not a FrameworkElement and has no SizeChanged event, so the
                // column's own width notification is used instead and no height is copied.
                if (d is NotifyWidthChangedDataGridColumn)
                {
                    NotifyWidthChangedDataGridColumn column = (NotifyWidthChangedDataGridColumn)d;

                    column.ActualWidthChanged += () => SetActualWidth(d, column.ActualWidth);
                }
                else
                {
                    // If d is neither a column nor a FrameworkElement, el is null and the
                    // subscription below throws NullReferenceException.
                    FrameworkElement el = d as FrameworkElement;

                    el.SizeChanged += (s, e1) =>
                    {
                        // Both sizes are written on every SizeChanged, even when only one of them
                        // changed.
                        SetActualWidth(el, el.ActualWidth);
                        SetActualHeight(el, el.ActualHeight);
                    };
                }
            }
        }
    }
}

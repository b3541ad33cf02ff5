/*
 * Attached property that, once set to true on a UIElement, makes its Visibility follow IsEnabled:
 * Visible when enabled, Collapsed when disabled. The change callback applies this rule once right
 * away and then again on each IsEnabledChanged event.
 */
using System.Windows;

namespace ZenreVex.Common
{
    public class CollapseOnDisabled
    {
        public static readonly DependencyProperty EnableProperty =
            DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(CollapseOnDisabled),
                new PropertyMetadata(false, CollapseWhenDisabled));

        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }
        private static void CollapseWhenDisabled(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is UIElement uiElement)
            {
                if ((bool)e.NewValue)
                {
                    // Applied immediately because IsEnabledChanged only fires on later changes, so
                    // an element that is already disabled would otherwise stay visible.
                    uiElement.Visibility = uiElement.IsEnabled ? Visibility.Visible : Visibility.Collapsed;
                    uiElement.IsEnabledChanged += (s, args) =>
                    {
                        uiElement.Visibility = uiElement.IsEnabled ? Visibility.Visible : Visibility.Collapsed;
                    };
                }
            }
        }
    }
}

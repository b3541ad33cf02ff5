using System.Windows.Controls;
using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Fluent helpers that build panels in code; each adds to the panel and returns what it added.
    /// </summary>
    public static class PanelExtensions
    {
        public static T AddChild<T>(this Panel panel, T child) where T : UIElement
        {
            panel.Children.Add(child);
            return child;
        }

        /// <summary>
        /// Adds the children in order, skipping nulls (left out parts), and returns the panel.
        /// </summary>
        public static T WithChildren<T>(this T panel, params UIElement[] children) where T : Panel
        {
            foreach (UIElement child in children)
            {
                if (child != null)
                    panel.Children.Add(child);
            }
            return panel;
        }

        public static TextBlock AddTextBlock(this Panel panel, string text)
        {
            return panel.AddChild(new TextBlock { Text = text });
        }

        public static StackPanel AddHorizontalStackPanel(this Panel panel)
        {
            return panel.AddChild(new StackPanel { Orientation = Orientation.Horizontal });
        }
    }
}

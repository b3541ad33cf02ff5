using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Describes a TextBlock: its text and font (the text cells of popups and stat tables).
    /// </summary>
    public class TextBlockLogical : FrameworkElementLogical
    {
        public string Text;

        public FontOptions FontOptions;

        public override FrameworkElement GetRootView()
        {
            return UpdateRootView(new TextBlock());
        }

        /// <summary>
        /// Writes the current text and font into the view, after a change marked RequiresUpdate.
        /// </summary>
        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            var textBlock = (TextBlock)rootView;
            textBlock.Text = Text;
            if (FontOptions != null)
                textBlock.WithFontOptions(FontOptions);

            return SetProperties(textBlock);
        }
    }
}

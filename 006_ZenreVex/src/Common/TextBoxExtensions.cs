/*
 * Copies font size, colour, weight and underline from a FontOptions or FontOptionsViewModel onto a
 * TextBox; the two overloads do the same steps.
 */
using Common;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public static class TextBoxExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetFontOptions(this TextBox tb, FontOptions font)
        {
            tb.FontSize = font.FontSize;
            tb.Foreground = font.Foreground.ToBrush();
            // The caret shares the foreground brush so it takes the text colour.
            tb.CaretBrush = tb.Foreground;
            tb.FontWeight = font.IsBold ? FontWeights.Bold : FontWeights.Normal;
            // Only the plain underline is used; offset and opacity settings are not read.
            if (font.IsUnderlined)
                tb.TextDecorations = TextDecorations.Underline;
            else
                tb.TextDecorations = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetFontOptions(this TextBox tb, FontOptionsViewModel font)
        {
            tb.FontSize = font.FontSize;
            tb.Foreground = font.Foreground.ToBrush();
            tb.CaretBrush = tb.Foreground;
            tb.FontWeight = font.IsBold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
            if (font.IsUnderlined)
                tb.TextDecorations = System.Windows.TextDecorations.Underline;
            else
                tb.TextDecorations = null;
        }
    }
}

/*
 * Fluent helpers that style TextBlocks and Runs from font option objects, build them from strings
 * and add inlines, each returning the element so calls can chain. The FontOptions overloads that
 * take a BrushCache look the foreground up through that cache or BrushCache.Default, while the
 * other overloads pass the colour straight to ToBrush.
 */
using Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    public static class TextBlockExtensions
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TextBlock WithFontOptions(this TextBlock tb, FontOptions font, BrushCache brushCache = null)
		{
			tb.FontSize = font.FontSize;
			tb.Foreground = brushCache == null ? BrushCache.Default.GetBrush(font.Foreground) : brushCache.GetBrush(font.Foreground);
			tb.FontWeight = font.IsBold ? FontWeights.Bold : FontWeights.Normal;
			// Underline has three cases: off clears decorations, an offset within 1e-05 of zero
			// uses the standard underline, and any other offset draws a custom 1-pixel line at
			// PenOffset.
			if (!font.IsUnderlined)
				tb.TextDecorations = null;
			else if (font.UnderlineOffset.IsAlmostZero(1e-05))
				tb.TextDecorations = TextDecorations.Underline;
			else
				tb.TextDecorations = new TextDecorationCollection
				{
					new TextDecoration
					{
						// An UnderlineOpacity near zero means the line reuses the foreground
						// brush; otherwise the brush's string form and the opacity are passed to
						// ToBrush.
						Pen = new Pen(font.UnderlineOpacity.IsAlmostZero(1e-05) ? tb.Foreground : tb.Foreground.ToString().ToBrush(font.UnderlineOpacity), 1),
						PenOffset = font.UnderlineOffset
					}
				};
			return tb;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Run WithFontOptions(this Run run, FontOptions font, BrushCache brushCache = null)
		{
			run.FontSize = font.FontSize;
			run.Foreground = brushCache == null ? BrushCache.Default.GetBrush(font.Foreground) : brushCache.GetBrush(font.Foreground);
			run.FontWeight = font.IsBold ? FontWeights.Bold : FontWeights.Normal;
			if (!font.IsUnderlined)
				run.TextDecorations = null;
			else if (font.UnderlineOffset.IsAlmostZero(1e-05))
				run.TextDecorations = TextDecorations.Underline;
			else
				run.TextDecorations = new TextDecorationCollection
				{
					new TextDecoration
					{
						Pen = new Pen(font.UnderlineOpacity.IsAlmostZero(1e-05) ? run.Foreground : run.Foreground.ToString().ToBrush(font.UnderlineOpacity), 1),
						PenOffset = font.UnderlineOffset
					}
				};
			return run;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static TextBlock WithFontOptions(this TextBlock tb, FontOptionsViewModel font)
		{
			tb.FontSize = font.FontSize;
			tb.Foreground = font.Foreground.ToBrush();
			tb.FontWeight = font.IsBold ? FontWeights.Bold : FontWeights.Normal;
			// The view-model has no offset or opacity here, so underlining is always the standard
			// decoration.
			if (font.IsUnderlined)
				tb.TextDecorations = TextDecorations.Underline;
			else
				tb.TextDecorations = null;
			return tb;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Run WithFontOptions(this Run run, FontOptions font)
		{
			run.FontSize = font.FontSize;
			// This overload bypasses any BrushCache.
			run.Foreground = font.Foreground.ToBrush();
			run.FontWeight = font.IsBold ? FontWeights.Bold : FontWeights.Normal;
			if (!font.IsUnderlined)
				run.TextDecorations = null;
			else if (font.UnderlineOffset.IsAlmostZero(1e-05))
				run.TextDecorations = TextDecorations.Underline;
			else
				run.TextDecorations = new TextDecorationCollection
				{
					new TextDecoration
					{
						Pen = new Pen(font.UnderlineOpacity.IsAlmostZero(1e-05) ? run.Foreground : run.Foreground.ToString().ToBrush(font.UnderlineOpacity), 1),
						PenOffset = font.UnderlineOffset
					}
				};
			return run;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Run WithForegroundOpacity(this Run run, double opacity)
		{
			// An opacity within 1e-06 of 1, or a null foreground, leaves the run as it is;
			// otherwise the foreground is rebuilt from its string form with the opacity.
			if (opacity.IsAlmostEqual(1, 1e-06))
				return run;
			if (run.Foreground == null)
				return run;
			run.Foreground = run.Foreground.ToString().ToBrush(opacity);
			return run;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TextBlock WithForeground(this TextBlock tb, string foreground)
		{
			if (foreground == null)
				throw new ArgumentNullException(nameof(foreground));

			tb.Foreground = foreground.ToBrush();
			return tb;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TextBlock ToTextBlock(this string str, FontOptions fontOptions, BrushCache brushCache = null) => new TextBlock { Text = str }.WithFontOptions(fontOptions, brushCache);

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static TextBlock WithInlines(this TextBlock textBlock, params Inline[] inlines)
		{
			inlines.ForEach(x => textBlock.Inlines.Add(x));
			return textBlock;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Run ToRun(this string str, FontOptions fontOptions, BrushCache brushCache = null) => new Run { Text = str }.WithFontOptions(fontOptions, brushCache);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Run AddRun(this TextBlock tb, string text, FontOptions font)
		{
			// With two arguments this resolves to the overload without a BrushCache, as C# prefers
			// the candidate that needs no default parameter. The Run is returned so the caller can
			// style it further.
			Run run = new Run { Text = text }.WithFontOptions(font);
			tb.Inlines.Add(run);
			return run;
		}
	}
}

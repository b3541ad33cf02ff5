/*
 * Serializable font settings made up of size, colour name, bold and underline, numbered for
 * protobuf. The class also defines an attached Value property that pushes a FontOptionsViewModel
 * onto a TextBlock or TextBox. The push happens once on assignment and again on every
 * PropertyChanged the view model raises. Default, IsDefault, Equals, Clone and CopyFrom all work
 * on the same four fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using JetBrains.Annotations;
using ProtoBuf;

namespace ZenreVex.Common
{
	[Serializable]
	[ProtoContract]
	public class FontOptions : ICloneable<FontOptions>, IHasDefault<FontOptions>, IHasIsDefault, IEquatable<FontOptions>
	{
		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.RegisterAttached("Value", typeof(FontOptionsViewModel), typeof(FontOptions),
				new PropertyMetadata(null, ValueChanged));

		public static FontOptionsViewModel GetValue(DependencyObject obj)
		{
			return (FontOptionsViewModel)obj.GetValue(ValueProperty);
		}

		public static void SetValue(DependencyObject obj, FontOptionsViewModel value)
		{
			obj.SetValue(ValueProperty, value);
		}

		private static void ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// A null value, or one of another type, is ignored and leaves the control as it is.
			var fontOptions = e.NewValue as FontOptionsViewModel;

			if (fontOptions == null)
			{
				return;
			}

            var textBlock = d as TextBlock;
            if (textBlock != null)
            {
                ApplyToTextBlock(fontOptions, textBlock);
                // The lambda captures this view model and this control, so every PropertyChanged,
                // whatever the property, re-applies all the font settings.
                fontOptions.PropertyChanged += (s, e1) => ApplyToTextBlock(fontOptions, textBlock);
            }

            var textBox = d as TextBox;
            if (textBox != null)
            {
                TextBoxExtensions.SetFontOptions(textBox, fontOptions);
                fontOptions.PropertyChanged += (s, e1) => TextBoxExtensions.SetFontOptions(textBox, fontOptions);
            }
		}

		private static void ApplyToTextBlock([NotNull] FontOptionsViewModel fontOptionsModel, [CanBeNull] TextBlock control)
		{
			if (control == null || fontOptionsModel == null)
			{
				return;
			}

			control.FontSize = fontOptionsModel.FontSize;
			// BrushConverter parses a colour name or hex string. A null Foreground falls back to
			// Default's "LightGray".
			control.Foreground = (Brush)new BrushConverter().ConvertFromString(fontOptionsModel.Foreground ?? Default.Foreground);
			control.FontWeight = fontOptionsModel.IsBold ? FontWeights.Bold : FontWeights.Normal;
			if (fontOptionsModel.IsUnderlined)
			{
				control.TextDecorations.Add(TextDecorations.Underline);
			}
			else
			{
				control.TextDecorations.Clear();
			}
		}

		public FontOptions()
		{
		}

		public FontOptions(string foreground, double fontSize)
		{
			Foreground = foreground;
			FontSize = fontSize;
		}

		[ProtoMember(1, IsRequired = true)]
		public double FontSize { get; set; }

		[ProtoMember(2)]
		public string Foreground { get; set; }

		[ProtoMember(3)]
		public bool IsBold { get; set; }

		[ProtoMember(4)]
		public bool IsUnderlined { get; set; }

		/// <summary>
		/// These two fields are serialized but are not copied by Clone or CopyFrom, and are not
		/// compared by Equals.
		/// </summary>
		[ProtoMember(5)]
		public double UnderlineOffset;

		[ProtoMember(6)]
		public double UnderlineOpacity;

		public FontOptions Clone()
		{
			return new FontOptions
			{
				FontSize = FontSize,
				Foreground = Foreground,
				IsBold = IsBold,
				IsUnderlined = IsUnderlined
			};
		}

		FontOptions IHasDefault<FontOptions>.Default()
		{
			return Default;
		}

		/// <summary>
		/// Builds a new instance on each read, so callers may change the result without affecting
		/// later reads.
		/// </summary>
		public static FontOptions Default
		{
			get 
			{
				return new FontOptions()
				{
					FontSize = 14,
					Foreground = "LightGray",
					IsBold = false,
					IsUnderlined = false
				};
			}
		}

		public bool IsDefault()
		{
			return Default.Equals(this);
		}

		public bool Equals(FontOptions other)
		{
			// Sizes within 1e-06 count as equal, so 14 matches 14.0000005. Foreground uses
			// ordinal, case-sensitive string equality, so "lightgray" does not match "LightGray".
			return FontSize.IsAlmostEqual(other.FontSize, 1e-06)
			       && Foreground == other.Foreground
			       && IsBold == other.IsBold
			       && IsUnderlined == other.IsUnderlined;
		}

		public void CopyTo(FontOptions other)
		{
			other.CopyFrom(this);
		}

		public void CopyFrom(FontOptions other)
		{
			FontSize = other.FontSize;
			Foreground = other.Foreground;
			IsBold = other.IsBold;
			IsUnderlined = other.IsUnderlined;
		}

		public override string ToString()
		{
			// A null argument formats as empty. For example, LightGray, 14, bold and not
			// underlined gives "LightGray; 14; bold;". Bold and underlined together give
			// "LightGray; 14; bold;underlined;".
			return string.Format("{0}; {1};{2}{3}", Foreground, FontSize, IsBold ? " bold;" : null,
				IsUnderlined ? "underlined;" : null);
		}
	}
}

using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml;

namespace ZenreVex.Common
{
    /// <summary>
    /// Attached property that replaces a TextBlock's inlines with XAML markup parsed from a string,
    /// so bound text can carry Bold, Italic or Run elements.
    /// </summary>
    public class TextBlockInlinesHelper
    {
        public static readonly DependencyProperty FormattedTextProperty = DependencyProperty.RegisterAttached(
            "FormattedText",
            typeof(string),
            typeof(TextBlockInlinesHelper),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsMeasure, OnFormattedTextChanged));

        public static void SetFormattedText(DependencyObject textBlock, string value)
        {
            textBlock.SetValue(FormattedTextProperty, value);
        }

        public static string GetFormattedText(DependencyObject textBlock)
        {
            return (string)textBlock.GetValue(FormattedTextProperty);
        }

        private static void OnFormattedTextChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            TextBlock textBlock = dependencyObject as TextBlock;
            if (textBlock == null)
                return;

            // A null value is treated as empty, which yields an empty Span rather than a parse of
            // null.
            string text = ((string)dependencyPropertyChangedEventArgs.NewValue) ?? string.Empty;

            // Wrapping in a Span with the presentation namespace lets bare inline tags parse;
            // xml:space keeps spaces and line breaks as written. The text must be well-formed XML;
            // if it is not, the load throws and the text is shown as plain text instead.
            text = string.Format("<Span xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">{0}</Span>", text);

            //Clear Text
            textBlock.Inlines.Clear();

            //Build Text
            try
            {
                using (XmlReader xmlReader = XmlReader.Create(new StringReader(text)))
                {
                    // The root element is always the Span built above, so the cast matches.
                    Span span = (Span)XamlReader.Load(xmlReader);
                    textBlock.Inlines.Add(span);
                }
            }
            catch (XmlException)
            {
                textBlock.Inlines.Clear();
                textBlock.Inlines.Add(new Run(((string)dependencyPropertyChangedEventArgs.NewValue) ?? string.Empty));
            }
            catch (XamlParseException)
            {
                textBlock.Inlines.Clear();
                textBlock.Inlines.Add(new Run(((string)dependencyPropertyChangedEventArgs.NewValue) ?? string.Empty));
            }
        }
    }
}

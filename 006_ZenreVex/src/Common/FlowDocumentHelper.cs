/*
 * Attached property that makes a FlowDocument show exactly one Paragraph: every change of the
 * value empties the document's Blocks and adds the new paragraph, so setting null leaves the
 * document empty.
 */
using System.Windows;
using System.Windows.Documents;

namespace ZenreVex.Common
{
    public class FlowDocumentHelper
    {
        public static readonly DependencyProperty ParagraphProperty =
            DependencyProperty.RegisterAttached("Paragraph", typeof(Paragraph), typeof(FlowDocumentHelper), new PropertyMetadata(null, OnParagraphPropertyChanged));

        public static Paragraph GetParagraph(DependencyObject obj)
        {
            return (Paragraph)obj.GetValue(ParagraphProperty);
        }

        public static void SetParagraph(DependencyObject obj, Paragraph value)
        {
            obj.SetValue(ParagraphProperty, value);
        }

        private static void OnParagraphPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // The target is expected to be a FlowDocument; the new value is read back through
            // GetParagraph rather than from args.
            var document = dependencyObject as FlowDocument;
            document.Blocks.Clear();
            var paragraph = GetParagraph(dependencyObject);
            if (paragraph != null)
            {
                document.Blocks.Add(paragraph);
            }
        }
    }
}

using System.Globalization;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>    /// <summary>
    /// A text cell: its text in its font, coloured by the cell's colour ranges over the value of
    /// the stat it depends on (data.StatData).
    /// </summary>
    public class TextCellContentViewLogical : TextBlockLogical
    {
        public TextCellContentViewLogical(TextCellContent textCellContent, StatisticsViewData data, StatisticsViewContext context)
        {
            Text = textCellContent.Text;
            FontOptions = (textCellContent.FontOptions ?? FontOptions.Default).Clone();
            HorizontalAlignment = textCellContent.HorizontalAlignment;
            VerticalAlignment = textCellContent.VerticalAlignment;

            if (textCellContent.ColorRanges != null && textCellContent.ColorRanges.Count > 0)
            {
                FontOptions.Foreground = textCellContent.ColorRanges.GetColor(data.StatData?.StatValueDouble()) ?? FontOptions.Foreground;
            }
        }
    }
}

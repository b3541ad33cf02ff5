using System.Windows;

namespace ZenreVex.Common
{
    /// <summary> A horizontal and vertical alignment together, as a cell takes them. </summary>
    public class Alignment
    {
        public HorizontalAlignment Horizontal { get; set; }

        public VerticalAlignment Vertical { get; set; }
    }
}

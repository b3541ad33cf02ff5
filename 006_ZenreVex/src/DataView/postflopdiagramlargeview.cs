using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using Brush = System.Windows.Media.Brush;

namespace ZenreVex.DataView
{
    public class PostflopDiagramLargeView : Grid
    {
        private static FontOptions titleFont;
        private static Brush silverBrush;
        private static double innerPadding;
        private static double srightPadding;
        static PostflopDiagramLargeView()
        {
            titleFont = new FontOptions()
            {
                Foreground = "White",
                FontSize = 12
            };
            
            // The name says silver, but the cached brush uses the colour given here.
            silverBrush = BrushCache.Default.GetBrush("#262626");
            innerPadding = 300;
            srightPadding = 15;
        }
    }
}

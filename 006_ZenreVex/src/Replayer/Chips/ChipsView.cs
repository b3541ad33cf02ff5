/*
 * Draws chip heaps as a horizontal row of bottom-aligned columns and rebuilds every child each
 * time Chips is assigned.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ZenreVex.Replayer.Chips
{
    /// <summary>
    /// Chip heaps side by side, each heap a column of chips drawn as flat circles, the first chip at
    /// the bottom.
    /// </summary>
    public class ChipsView : StackPanel
    {
        private List<List<ReplayerChip>> chips;

        public ChipsView()
        {
            Orientation = Orientation.Horizontal;
        }

        /// <summary>
        /// ChipWidth is read only while the ellipses are built, so it must be set before Chips, and
        /// changing it later does not resize existing chips.
        /// </summary>
        public double ChipWidth { get; set; }

        public List<List<ReplayerChip>> Chips
        {
            get { return chips; }
            set
            {
                chips = value;
                // Old columns are removed first, so assigning null leaves the panel empty; changes
                // made to the lists after assignment are not shown.
                Children.Clear();
                if (chips == null)
                    return;

                foreach (var heap in chips)
                {
                    var column = new StackPanel { VerticalAlignment = System.Windows.VerticalAlignment.Bottom };
                    foreach (var chip in heap)
                        column.Children.Insert(0, new Ellipse
                        {
                            Width = ChipWidth,
                            Height = ChipWidth / 4,
                            Fill = Brushes.Goldenrod,
                            Stroke = Brushes.Black,
                            ToolTip = chip.Value
                        });
                    Children.Add(column);
                }
            }
        }
    }
}

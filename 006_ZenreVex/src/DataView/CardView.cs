using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One card drawn as its abbreviation in a white rounded box; the height follows the width.
    /// </summary>
    public class CardView : Border
    {
        public const double HeightToWidthRatio = 1.4;

        public CardView(Card card)
        {
            Background = Brushes.White;
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);
            CornerRadius = new CornerRadius(2);
            Child = new TextBlock
            {
                Text = card?.Abbreviation,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
        }

        public double CardWidth
        {
            get { return Width; }
            set
            {
                Width = value;
                Height = value * HeightToWidthRatio;
            }
        }
    }
}

/*
 * Constructors for two partial Adorner classes. Both pass the adorned element to Adorner, and the
 * cards-markers class also sets its marker brush to gray.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace ZenreVex.DataView
{
    public partial class PreflopDiagramT5Lines : Adorner
    {
        public PreflopDiagramT5Lines(UIElement adornedElement)
            : base(adornedElement)
        {
        }
    }

    public partial class PreflopDiagramCardsMarkers : Adorner
    {
        public PreflopDiagramCardsMarkers(UIElement adornedElement)
            : base(adornedElement)
        {
            cardMarkerBrush = Brushes.Gray;
        }
    }
}

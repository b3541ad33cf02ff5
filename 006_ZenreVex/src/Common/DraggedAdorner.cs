using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace ZenreVex.Common
{
    /// <summary>
    /// The preview shown under the mouse while dragging: the dragged data drawn by a template, on
    /// the adorner layer, at the position given to SetPosition.
    /// </summary>
    public class DraggedAdorner : Adorner
    {
        private readonly ContentPresenter contentPresenter;
        private readonly AdornerLayer adornerLayer;
        private double left;
        private double top;

        public DraggedAdorner(object dragDropData, DataTemplate dragDropTemplate, UIElement adornedElement, AdornerLayer adornerLayer)
            : base(adornedElement)
        {
            this.adornerLayer = adornerLayer;
            contentPresenter = new ContentPresenter { Content = dragDropData, ContentTemplate = dragDropTemplate, Opacity = 0.7 };
            IsHitTestVisible = false;
            adornerLayer.Add(this);
        }

        public void SetPosition(double left, double top)
        {
            this.left = left;
            this.top = top;
            adornerLayer?.Update(AdornedElement);
        }

        /// <summary> Takes the preview off the adorner layer. </summary>
        public void Detach()
        {
            adornerLayer.Remove(this);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            contentPresenter.Measure(constraint);
            return contentPresenter.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            contentPresenter.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            return contentPresenter;
        }

        protected override int VisualChildrenCount => 1;

        /// <summary>
        /// The position is in the coordinates of the adorner layer (the window's content); the
        /// adorned element's own offset in it is taken off so the preview lands there.
        /// </summary>
        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            Point origin = AdornedElement.TranslatePoint(new Point(0, 0), adornerLayer);
            result.Children.Add(new TranslateTransform(left - origin.X, top - origin.Y));
            return result;
        }
    }
}

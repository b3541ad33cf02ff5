/*
 * Records a slot's current and starting rectangles, its starting and current indexes, a flag and
 * its element. From these it derives the center of the current rectangle and a margin that moves
 * the element from its starting rectangle to its current one.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ZenreVex.Common
{
    public class ChromeSlot
    {
        #region Fields

        public Rect Bounds;
        public Rect InitialBounds;

        public int InitialIndex;
        public int CurrentIndex;
        public bool IsDragInitiatorSlot;

        public FrameworkElement Item;

        #endregion

        #region Properties

        public Point BoundsCenter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Rect(10, 20, 100, 40) gives the center (60, 40).
                return new Point(Bounds.X + Bounds.Width / 2  , Bounds.Y + Bounds.Height / 2);
            }
        }

        #endregion

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Thickness GetMarginFromInitialBounds()
        {
            // Right and bottom take the opposite offsets, so the element shifts without resizing;
            // for example, Bounds.X 150 against InitialBounds.X 100 gives left 50 and right -50.
            return new Thickness(Bounds.X - InitialBounds.X,
                                 Bounds.Y - InitialBounds.Y,
                                 -(Bounds.X - InitialBounds.X),
                                 -(Bounds.Y - InitialBounds.Y));
        }

        #endregion
    }
}

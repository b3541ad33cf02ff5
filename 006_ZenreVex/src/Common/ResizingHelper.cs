/*
 * Converts the drag of a resize thumb into position and size changes for the eight border thumbs.
 * The first two DeltaSize arguments receive the shift only when the thumb's side moves the left or
 * top edge. The last two receive the matching size change, negated where the edge moves toward the
 * far side. For example, dragging the top-left thumb by (5, -3) gives (5, -3, -5, 3).
 */
using System;
using System.Windows;

namespace ZenreVex.Common
{
    public class ResizingHelper
    {
        public static DeltaSize GetShiftDeltaSize(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlightment)
        {
            if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Top)
                return new DeltaSize(shiftX, shiftY, -shiftX, -shiftY);

            if (thumbHorizontalAlignment == HorizontalAlignment.Center && thumbVerticalAlightment == VerticalAlignment.Top)
                return new DeltaSize(0, shiftY, 0, -shiftY);

            if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Top)
                return new DeltaSize(0, shiftY, shiftX, -shiftY);

            if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Center)
                return new DeltaSize(0, 0, shiftX, 0);

            if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Bottom)
                return new DeltaSize(0, 0, shiftX, shiftY);

            if (thumbHorizontalAlignment == HorizontalAlignment.Center && thumbVerticalAlightment == VerticalAlignment.Bottom)
                return new DeltaSize(0, 0, 0, shiftY);

            if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Bottom)
                return new DeltaSize(shiftX, 0, -shiftX, shiftY);

            if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Center)
                return new DeltaSize(shiftX, 0, -shiftX, 0);

            // Center/Center and any Stretch alignment match no case and throw.
            throw new ArgumentException("GetShiftDeltaSize");
        }
    }
}

using System;
using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Carries the alignment chosen in a dialog, both vertical and horizontal.
    /// </summary>
    public class AlignmentDialogChangedEventArgs : EventArgs
    {
        public VerticalAlignment VerticalAlignment;

        public HorizontalAlignment HorizontalAlignment;

        public AlignmentDialogChangedEventArgs(VerticalAlignment verticalAlignment, HorizontalAlignment horizontalAlignment)
        {
            VerticalAlignment = verticalAlignment;
            HorizontalAlignment = horizontalAlignment;
        }
    }
}

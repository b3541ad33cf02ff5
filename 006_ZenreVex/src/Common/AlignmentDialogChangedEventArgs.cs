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

        /// <summary> The two alignments an event can be about. </summary>
        public enum Align
        {
            Horizontal,
            Vertical
        }

        /// <summary> Which of the two alignments changed. </summary>
        public Align PropertyName;

        public HorizontalAlignment Horizontal => HorizontalAlignment;

        public VerticalAlignment Vertical => VerticalAlignment;

        public AlignmentDialogChangedEventArgs(VerticalAlignment verticalAlignment, HorizontalAlignment horizontalAlignment)
        {
            VerticalAlignment = verticalAlignment;
            HorizontalAlignment = horizontalAlignment;
        }
    }
}

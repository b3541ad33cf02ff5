using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ZenreVex.Common
{
    /// <summary>
    /// The colour canvas of the picker dialog: holds the selected colour (its template, in
    /// ColorPickerDialogView, a hue spectrum) and tells when a selection is complete.
    /// </summary>
    public class ColorCanvas : Control
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color), typeof(ColorCanvas),
            new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public event Action SelectingColorCompleted = delegate { };

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        /// <summary>
        /// A selection is complete when the mouse button is let go over the canvas (the end of a
        /// drag on its spectrum), not when its template first sets the colour.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            SelectingColorCompleted();
        }
    }
}

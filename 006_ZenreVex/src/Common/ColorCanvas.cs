using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenreVex.Common
{
    /// <summary>
    /// The colour canvas of the picker dialog: holds the selected colour and tells when a
    /// selection is complete.
    /// </summary>
    public class ColorCanvas : Control
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color), typeof(ColorCanvas),
            new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public event Action SelectingColorCompleted = delegate { };

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ColorCanvas)d).SelectingColorCompleted();
        }
    }
}

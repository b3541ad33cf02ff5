/*
 * A binding converter that wraps a HandViewProps in a new HandView, and returns null for null
 * input.
 */
using System;
using System.Windows.Controls;
using Common;

namespace ZenreVex.DataView.HandList
{
    public class HandViewPropsToHandViewConverter : MarkupConverter
    {
        public bool DisplayDatePlayed { get; set; }

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any other non-null value type makes this cast throw.
            HandViewProps handViewData = (HandViewProps)value;

            if (handViewData != null)
            {
                return new HandView(handViewData);
            }

            return null;
        }
    }
}

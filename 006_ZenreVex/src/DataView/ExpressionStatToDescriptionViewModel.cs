using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using System;
using System.Globalization;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Converts an expression stat, or its id, to its description, as FilterToDescriptionConverter
    /// does for filters.
    /// </summary>
    public class ExpressionStatToDescriptionViewModel : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;
            ExpressionStat expressionStat = value as ExpressionStat ?? ((int) value).GetEntity<ExpressionStat>();
            return expressionStat?.Description;
        }
    }
}

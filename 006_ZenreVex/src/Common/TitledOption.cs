/*
 * A ContentControl that adds two dependency properties, a Title string and a MaxTitleWidth number.
 * Nothing in the class reads them. It only stores them so bindings and styles can use them.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common
{
    public class TitledOption : ContentControl
    {
        static TitledOption()
        {
            // The default double.MaxValue leaves the title width unbounded until a value is set.
            MaxTitleWidthProperty = DependencyProperty.Register("MaxTitleWidth", typeof(double), typeof(TitledOption), new PropertyMetadata(double.MaxValue));

            // Title starts as null, not an empty string.
            TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(TitledOption), new PropertyMetadata(null));
        }

        public static readonly DependencyProperty MaxTitleWidthProperty;

        public static readonly DependencyProperty TitleProperty;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TitledOption()
        {
        }

        /// <summary>
        /// The wrappers only call GetValue and SetValue, because XAML and bindings set the
        /// dependency property directly and would bypass any extra logic placed here.
        /// </summary>
        public string Title
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetValue(TitleProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(TitleProperty, value);
            }
        }
        public double MaxTitleWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (double)(GetValue(MaxTitleWidthProperty));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(MaxTitleWidthProperty, value);
            }
        }
    }
}

using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    ///     Template Control that can have a title.
    /// </summary>
    public class TitledRangeView : Control
    {
        /// <summary>
        ///     Id of the title property.
        /// </summary>
        public static readonly DependencyProperty TitleProperty;

        /// <summary>
        ///     Gets or sets the value for Title.
        /// </summary>
        public string Title
        {
            // Title is a dependency property so the control template can bind to it.
            get => (string)this.GetValue(TitleProperty);
            set => this.SetValue(TitleProperty, value);
        }

        /// <summary>
        ///     Id of the range property.
        /// </summary>
        public static readonly DependencyProperty RangeProperty;

        /// <summary>
        ///     Gets or sets the value for the range.
        /// </summary>
        public RangeViewModel Range
        {
            // The range view model is only stored here; rendering it is left to the control's
            // template.
            get => (RangeViewModel)this.GetValue(RangeProperty);
            set => this.SetValue(RangeProperty, value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TitledRangeView"/> class.
        /// </summary>
        public TitledRangeView()
        {
        }

        /// <summary>
        /// Initializes the class.
        /// </summary>
        static TitledRangeView()
        {
            // Both properties default to null, so the template has to handle a missing range or
            // title.
            RangeProperty = DependencyProperty.Register(nameof(Range), typeof(RangeViewModel), typeof(TitledRangeView), new PropertyMetadata(default(RangeViewModel)));
            TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(TitledRangeView), new PropertyMetadata(default(string)));
        }
    }
}

using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    ///     Template Control that can have a title.
    /// </summary>
    public class TitledContentControl : ContentControl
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
            // Title is a dependency property so the template can bind a header to it.
            get => (string)this.GetValue(TitleProperty);
            set => this.SetValue(TitleProperty, value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TitledContentControl"/> class.
        /// </summary>
        public TitledContentControl()
        {
        }

        /// <summary>
        /// Initializes the class.
        /// </summary>
        static TitledContentControl()
        {
            // Registered in the static constructor so the property exists before any instance is
            // created; the default title is null.
            TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(TitledContentControl), new PropertyMetadata(default(string)));
        }
    }
}

using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    ///     Template Control that can have a title.
    /// </summary>
    public class TitledCard : ContentControl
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
            // Title is held as a dependency property so templates and bindings can read it.
            get => (string)this.GetValue(TitleProperty);
            set => this.SetValue(TitleProperty, value);
        }
        /// <summary>
        /// Initializes the class.
        /// </summary>
        static TitledCard()
        {
            // Registered in the static constructor so the property exists before any instance or
            // template refers to it.
            TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(TitledCard), new PropertyMetadata(default(string)));
        }
    }
}

/*
 * Defines two WPF controls: a MenuItem subclass with an extra HeaderContent dependency property,
 * and a ProgressBar subclass that adds nothing beyond its base.
 */
using System.Windows.Controls;
using System.Windows.Media.Effects;
namespace MaterialDalronexDesign.Controls
{
    /// <summary>
    /// Similar to a MenuItem, but it displays content in the top level of the control
    /// </summary>
    public class HeaderedTopLevelMenuItem : MenuItem
    {
        public static readonly System.Windows.DependencyProperty HeaderContentProperty;
        public object HeaderContent
        {
            get { return GetValue(HeaderContentProperty); }
            set { SetValue(HeaderContentProperty, value); }
        }

        public HeaderedTopLevelMenuItem()
        {

        }

        static HeaderedTopLevelMenuItem()
        {
            // Registered once, in the static constructor, before any instance exists; the default
            // is null, and the name must match the wrapper property so XAML and bindings resolve
            // it.
            HeaderContentProperty = System.Windows.DependencyProperty.Register(
                nameof(HeaderContent), typeof(object),
                typeof(HeaderedTopLevelMenuItem), new System.Windows.PropertyMetadata(null));
        }
    }

    public class MaterialProgressRing : System.Windows.Controls.ProgressBar
    {
        public MaterialProgressRing()
        {

        }
    }
}

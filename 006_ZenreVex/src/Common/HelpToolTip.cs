/*
 * Declares a WPF control type that adds no members to Control.
 */
namespace ZenreVex.Common {
    using System.Windows;
    using System.Windows.Controls;

    public class HelpToolTip : Control {
    }
}

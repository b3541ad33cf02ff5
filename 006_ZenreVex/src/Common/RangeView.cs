/*
 * Declares a Control subclass that adds no members beyond those of Control.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common {
    public class RangeView : Control {
    }
}

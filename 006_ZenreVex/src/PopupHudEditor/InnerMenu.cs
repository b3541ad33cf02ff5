/*
 * Empty MenuBase subclass that provides a distinct menu type with default menu behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ZenreVex.PopupHudEditor {
    public class InnerMenu : MenuBase {
        public InnerMenu() {
        }
    }
}

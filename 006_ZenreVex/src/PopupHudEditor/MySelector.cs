/*
 * Subclasses WPF's abstract Selector as a concrete type, adding no behaviour of its own.
 */
using System.Windows.Controls.Primitives;

namespace ZenreVex.PopupHudEditor
{
    public class MySelector : Selector
    {
        public MySelector()
        {
        }
    }
}

/*
 * Hyperlink whose click hands the NavigateUri text to Process.Start in place of base navigation;
 * with no URI set, a click does nothing.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Documents;

namespace Common
{
    public class HyperlinkControl : Hyperlink
    {
        protected override void OnClick()
        {
            object o = GetValue(NavigateUriProperty);
            string s = o == null ? null : o.ToString();
            if (s != null)
                Process.Start(s);
        }
    }
}

/*
 * A hyperlink that, when clicked, opens one of two configured addresses, picked by the current
 * application language.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Documents;
using ZenreVex.Config;

namespace ZenreVex.Common
{
    public class LocalizedHyperLinkControl : Hyperlink
    {
        public static readonly DependencyProperty UrlRuProperty =
            DependencyProperty.Register("UrlRu", typeof(string), typeof(LocalizedHyperLinkControl));

        public static readonly DependencyProperty UrlEnProperty =
            DependencyProperty.Register("UrlEn", typeof(string), typeof(LocalizedHyperLinkControl));

        public string UrlRu
        {
            get { return (string)GetValue(UrlRuProperty); }
            set { SetValue(UrlRuProperty, value); }
        }

        public string UrlEn
        {
            get { return (string)GetValue(UrlEnProperty); }
            set { SetValue(UrlEnProperty, value); }
        }

        protected override void OnClick()
        {
            string address;
            // Languages.Русский selects UrlRu, and every other language falls back to UrlEn.
            if (ConfigLanguage.I.Language == Languages.Русский)
            {
                address = UrlRu;
            }
            else
            {
                address = UrlEn;
            }

            // If the chosen language's address is unset, the click does nothing; the other
            // language's address is not tried.
            if (address != null)
            {
                Process.Start(address);
            }
        }
    }
}

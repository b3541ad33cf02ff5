/*
 * Swaps theme resource dictionaries at runtime inside the first merged dictionary of the
 * application resources. Each switch method builds one new URI and a predicate over source
 * strings, then passes both to SwitchTheme.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism;

namespace Common
{
    public class ThemeSwitchHelper
    {
        public ResourceDictionary GetThemeDictionary()
        {
            // Assumes index 0 holds the theme container. An empty collection throws here.
            return Application.Current.Resources.MergedDictionaries[0];
        }

        public void SwitchTheme(List<string> dicsToAdd, Func<string, bool> dicToRemoveFunc)
        {
            var dic = GetThemeDictionary();
            // The removal list is built before the new dictionaries are added, so a new source
            // that matches the predicate is not removed.
            var removes = dic.MergedDictionaries.Where(x => dicToRemoveFunc(x.Source.OriginalString)).ToList();
            // Adding before removing keeps the replacement resources present before the old ones
            // go.
            dic.MergedDictionaries.AddRange(dicsToAdd.Select(x => new ResourceDictionary {Source = new Uri(x, UriKind.RelativeOrAbsolute)}));

            foreach (var r in removes)
            {
                dic.MergedDictionaries.Remove(r);
            }
        }

        public void SwitchPrimary(string primaryColor)
        {
            // SwitchPrimary("Blue") adds Resources\Themes\Accents\BluePrimaryTheme.xaml and drops
            // every existing source containing "PrimaryTheme".
            SwitchTheme(new List<string>
            {
                $@"Resources\Themes\Accents\{primaryColor}PrimaryTheme.xaml"
            }, x => x.Contains("PrimaryTheme"));
        }

        public void SwitchAccent(string accentColor)
        {
            SwitchTheme(new List<string>
            {
                $@"Resources\Themes\Accents\{accentColor}AccentTheme.xaml"
            }, x => x.Contains("AccentTheme"));
        }

        public void SwitchWorkflowTheme(bool isLight)
        {
            var color = isLight ? "Light" : "Dark";
            var toRemove = isLight ? "Dark" : "Light";

            // With isLight true, LightTheme.xaml is added and sources containing both "Theme" and
            // "Dark" are removed.
            SwitchTheme(new List<string>
            {
                $@"pack://application:,,,/MaterialDalronexDesign;component/Resources/Themes/{color}Theme.xaml"
            }, x => x.Contains("Theme") && x.Contains(toRemove));
        }
    }
}

/*
 * Builds the text shown as a filter's auto-description. A filter's own view and its non-default
 * display options are stacked into one panel. Enum parameters are mapped to localized strings by
 * reading static FilterEditor properties named after the enum member. Paired Left/Right parameter
 * dictionaries become one-line ranges with an optional bb or M unit.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ZenreVex.Model;
using ZenreVex.Common;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
    using FilterEditor = ZenreVex.Properties.FilterEditor;
    using PopupHudEditor = ZenreVex.Properties.PopupHudEditor;

    public static class AutoDescriptionHelper
    {
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static StackPanel GetDescription(Filter filter, DisplayOptions displayOptions, bool isExpanded)
        {
            StackPanel stackPanel = new StackPanel().WithChildren(filter.GetDescriptionView(isExpanded));
            if (!displayOptions.IsDefault())
            {
                // The header and display-options view are added only when the options differ from
                // the defaults. The 10-unit top margin sets them apart from the filter's
                // description above.
                stackPanel.AddTextBlock(PopupHudEditor.DisplayConditionsCaps).WithFontOptions(ConfigFilterDescription.I.Header1).WithMargin(0.0, 10.0, 0.0, 0.0);
                stackPanel.AddChild(displayOptions.GetDescriptionView());
            }
            return stackPanel;
        }

        /// <summary>
        /// Looks up the FilterEditor property named by the enum member with "Left", "Right", "InBB"
        /// and "InM" removed, so both bounds of a pair share one text. It throws when there is no
        /// such property or its value is null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDescription(this HandOptionParameters par) => (string) typeof(FilterEditor).GetProperty(par.ToString().Remove("Left").Remove("Right").Remove("InBB").Remove("InM"))?.GetValue((object) null) ?? throw new InvalidOperationException(string.Format("No descriptions for {0}", (object) par));

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDescription(this ActionParameters par)
        {
            // These two members are answered directly because their names contain "Left", and the
            // removals below would turn them into a different property name.
            if (par == ActionParameters.IsHeroLeftInHand)
                return FilterEditor.IsHeroLeftInHand;
            if (par == ActionParameters.IsFishOrAtLeast2RegsLeft)
                return FilterEditor.IsFishOrAtLeast2RegsLeft;
            // Unlike the HandOptionParameters overload, a property that exists but holds null
            // returns null rather than throwing.
            PropertyInfo property = typeof(FilterEditor).GetProperty(par.ToString().Remove("Left").Remove("Right").Remove("InBB").Remove("InM"));
            if (property == null)
                throw new InvalidOperationException(string.Format("No description for parameter {0}", par));
            return (string) property.GetValue(null);
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Run> GetDescription<T>(
          this Dictionary<T, double> pars,
          Func<T, string> getParDescription)
        {
            ConfigFilterDescription config = ConfigFilterDescription.I;
            // Holds the partner keys already written out, so a Left/Right pair becomes a single
            // run whichever bound is met first.
            List<T> processed = new List<T>();
            foreach (KeyValuePair<T, double> pair in pars)
            {
                if (processed.Contains(pair.Key))
                    continue;
                string name = pair.Key.ToString();
                // IsFishOrAtLeast2RegsLeft ends in "Left" but is not a lower bound. It is kept out
                // so it is treated as a plain flag.
                bool isLeft = name.EndsWith("Left") && !object.Equals(pair.Key, ActionParameters.IsFishOrAtLeast2RegsLeft);
                bool isRight = name.EndsWith("Right");
                if (!isLeft && !isRight)
                {
                    yield return new Run(getParDescription(pair.Key)).WithFontOptions(config.DetailsFont);
                    continue;
                }
                // Finds the partner by swapping the suffix: RemoveLast(4) drops "Left" and
                // RemoveLast(5) drops "Right". Enum.Parse throws if the partner member does not
                // exist in T.
                T pairedKey = (T) Enum.Parse(typeof(T), isLeft ? name.RemoveLast(4) + "Right" : name.RemoveLast(5) + "Left");
                double? pairedValue = pars.ContainsKey(pairedKey) ? pars[pairedKey] : (double?) null;
                bool inBb = name.Contains("InBB");
                bool inM = name.Contains("InM");
                // When a name contains both markers, "bb" wins. Without either marker, the unit is
                // null and formats as nothing.
                string unit = inBb | inM ? (inBb ? "bb" : "M") : null;
                if (isLeft)
                {
                    // For example, XInBBLeft=10 with XInBBRight=40 gives "10bb ≤ X-description ≤
                    // 40bb". Without the Right entry, the text stops after the description.
                    yield return new Run(string.Format("{0}{1} ≤ {2}{3}", pair.Value.RoundDeviation(), unit, getParDescription(pair.Key), pairedValue.HasValue ? " ≤ " + pairedValue.Value.RoundDeviation() + unit : null)).WithFontOptions(config.DetailsFont);
                }
                else
                {
                    // A Right key met first writes the same range from the other side, or only
                    // "description ≤ 40bb" when no Left entry exists.
                    yield return new Run(string.Format("{0}{1} ≤ {2}{3}", pairedValue.HasValue ? pairedValue.Value.RoundDeviation() + unit + " ≤ " : null, getParDescription(pair.Key), pair.Value.RoundDeviation(), unit)).WithFontOptions(config.DetailsFont);
                }
                if (pairedKey != null)
                    processed.Add(pairedKey);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetRangeDescription(
          Common.Range range,
          string propertyName,
          Type resourcedDic)
        {
            bool isInM = propertyName.Contains("InM");
            // Both "InBB" and "InBb" spellings mark a bb unit, and bb wins over M when both
            // appear.
            bool isInBb = propertyName.Contains("InBB") || propertyName.Contains("InBb");
            int hasUnit = isInM | isInBb ? 1 : 0;
            // The resource name is the property name without "Range" and the unit markers. This
            // lookup has no null check, so a missing resource property fails at GetValue.
            return range.GetDescription((string) resourcedDic.GetProperty(propertyName.Remove("Range").Remove("InBB").Remove("InBb").Remove("InM")).GetValue(null), 2) + (hasUnit != 0 ? (isInBb ? " bb" : " M") : null);
        }
    }
}

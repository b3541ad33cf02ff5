/*
 * Turns counts of cases and opportunities into a percentage with its display text, and pads
 * single-character values with a leading zero when the HUD or popup setting asks for it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Common;
using ZenreVex.Config;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class StatValueHelper
    {
        public static string AddPrecedingZeroIfNeeded(string statValue, StatisticsViewContext context)
        {
            // Only one-character strings are padded, so "7" becomes "07"; the HUD setting applies
            // when context.IsHud, the popup setting otherwise.
            if (statValue.Length == 1)
            {
                if (context.IsHud && ConfigHudDataView.I.AddLeadingZeroToSingleDigitStats ||
                    !context.IsHud && ConfigPopupDataView.I.AddLeadingZeroToSingleDigitStats)
                    return "0" + statValue;
            }

            return statValue;
        }

        public static StatValue GetStatValue(int cases, int opps)
        {
            var statValue = new StatValue {Cases = cases, Opps = opps};
            // With no opportunities Value stays unset and the text is "--", so there is no
            // division by zero.
            if (opps == 0)
            {
                statValue.ValueString = "--";
                return statValue;
            }

            statValue.Value = (double) cases / opps * 100;
            // When the setting is on, a value almost equal to 100 shows as "99", and the decimal
            // rule below is never reached.
            if (ConfigDataViewGeneral.I.Display99InsteadOf100 && statValue.Value.Value.IsAlmostEqual(100))
            {
                statValue.ValueString = "99";
                return statValue;
            }

            double? value = statValue.Value;
            double maxValueToDisplayOneDecimal = ConfigDataViewGeneral.I.MaxValueToDisplayOneDecimal;
            // Example with a threshold of 10: 1 of 12 gives 8.33, shown as "8.3"; 5 of 12 gives
            // 41.67, shown as "42". The invariant culture always uses a dot.
            if (value.GetValueOrDefault() <= maxValueToDisplayOneDecimal && value.HasValue)
            {
                statValue.ValueString = Math.Round(statValue.Value.Value, 1)
                    .ToString(CultureInfo.InvariantCulture);
                return statValue;
            }

            statValue.ValueString = Math.Round(statValue.Value.Value).ToString(CultureInfo.InvariantCulture);

            return statValue;
        }
    }
}

/*
 * Builds a short game label from the betting type, big blind, currency, straddle and table size,
 * then adds the CAP and Fast tags.
 */
using System.Runtime.CompilerServices;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public partial struct ReportGameType
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            string description;
            if (IsLimit)
            {
                // Integer division by 100 gives the small bet, which is doubled for the big bet.
                // BBAmount 400 prints 4 and 8, and 250 prints 2 and 4.
                description = $"LIM {BBAmount / 100}{Currency.ToAbbreviation()}/{BBAmount / 100 * 2}{Currency.ToAbbreviation()}, {(TableSize == 2 ? "HU" : TableSize + "max")}";
            }
            else if (IsOmaha)
            {
                // Omaha is always labelled PL here. A null in the interpolation prints nothing, so
                // a hand without a straddle adds no text.
                description = $"Omaha PL {BBAmount}{Currency.ToAbbreviation()}{(HasStraddle ? ", Straddle" : null)}, {(TableSize == 2 ? "HU" : TableSize + "max")}";
            }
            else
            {
                description = $"{(IsNoLimit ? "NL " : IsLimit ? "LIM " : "PL ")}{BBAmount}{Currency.ToAbbreviation()}{(HasStraddle ? ", Straddle" : null)}, {(TableSize == 2 ? "HU" : TableSize + "max")}";
            }

            if (IsCap)
            {
                description += ", CAP";
            }

            if (IsZoom)
            {
                description += ", Fast";
            }

            return description;
        }
    }
}

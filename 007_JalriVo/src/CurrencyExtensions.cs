/*
 * Maps currency and street enum values to display data: the symbol for a currency, and how many
 * board cards are dealt on a street.
 */
using System.Runtime.CompilerServices;
using JalriVo;

namespace JalriVo
{
public static class CurrencyExtensions
{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToSymbol(this Currency currency)
    {
        switch (currency)
        {
            case Currency.Dollar:
                return "$";
            case Currency.Euro:
                return "€";
            case Currency.Pounds:
                return "£";
            case Currency.Yuan:
                return "¥";
            case Currency.IndianRupee:
                return "₹";
        }

        // Any currency not matched above gets no symbol, so callers must handle a null result.
        return null;
    }
}

public static class StreetExtensions
{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int BoardCardsCount(this Street street)
    {
        switch (street)
        {
            case Street.PreFlop: return 0;
            case Street.Flop: return 3;
            case Street.Turn: return 4;
            case Street.River: return 5;
        }

        // Any street value not matched above is treated like the river and counts all five board
        // cards.
        return 5;
    }
}
}

/*
 * Character predicates for scanning text: ASCII digits, point and comma separators, playing-card
 * rank and suit letters, and four currency symbols. Each is a standalone extension with no shared
 * state, so callers can combine them freely while walking a string.
 */
using System.Runtime.CompilerServices;

namespace Common
{
    public static class CharExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsPointOrComma(this char c)
        {
            // Accepts either separator, so both "1.5" and "1,5" styles pass this check.
            return c == '.' || c == ',';
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsNonZeroDigit(this char c)
        {
            // Same ASCII range as IsDigit but without '0'; e.g. '0' gives false and '7' gives
            // true.
            return c >= '1' && c <= '9';
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsDigit(this char c)
        {
            // Plain ASCII range test, so Unicode digits such as Arabic-Indic ones return false,
            // unlike char.IsDigit.
            return c >= '0' && c <= '9';
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsDigitOrComma(this char c)
        {
            return (c >= '0' && c <= '9') || c == ',';
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsDigitPointOrComma(this char c)
        {
            // Union of IsDigit and IsPointOrComma in a single check.
            return (c >= '0' && c <= '9') || c == ',' || c == '.';
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCardRank(this char c)
        {
            // Face ranks are the upper-case letters A, K, Q and J; lower-case forms such as 'a'
            // fall through and return false.
            switch (c)
            {
                case 'A':
                case 'K':
                case 'Q':
                case 'J':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    return true;
            }

            // Ten is the single letter 'T' rather than "10", so every rank fits in one char; it
            // sits outside the switch but returns true like the cases above.
            return c == 'T';
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCardSuit(this char c)
        {
            // Suits are lower-case only, so 'C' or 'H' return false.
            switch (c)
            {
                case 'c':
                case 'd':
                case 'h':
                case 's':
                    return true;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCurrencyChar(this char c)
        {
            // Only these four symbols count; any other currency sign returns false.
            switch (c)
            {
                case '$':
                case '€':
                case '£':
                case '¥':
                    return true;
            }

            return false;
        }
    }
}

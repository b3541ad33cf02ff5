/*
 * Converts Suits to and from single lower-case letters and to an integer rank. The string and char
 * parsers accept the same four letters that ToAbbreviation emits, so the conversions round-trip.
 * Any other input throws ArgumentException.
 */
namespace ZenreVex.Poker
{
    using System;
    using JetBrains.Annotations;
    using System.Runtime.CompilerServices;

    public static class SuitsExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        public static string ToAbbreviation([NotNull] this Suits suit)
        {
            switch (suit)
            {
                case Suits.Spades:
                    return "s";
                case Suits.Clubs:
                    return "c";
                case Suits.Hearts:
                    return "h";
                case Suits.Diamonds:
                    return "d";
                default:
                    // Any value other than the four suits throws NotImplementedException, not
                    // ArgumentException as the parsers do.
                    throw new NotImplementedException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Suits ToSuits([NotNull] this string abbreviation)
        {
            // Matching is exact and case-sensitive: "S", " s" or "sd" all throw, with the input
            // quoted in the message.
            switch (abbreviation)
            {
                case "s":
                    return Suits.Spades;
                case "c":
                    return Suits.Clubs;
                case "h":
                    return Suits.Hearts;
                case "d":
                    return Suits.Diamonds;
                default:
                    throw new ArgumentException($"Can't convert \"{abbreviation}\" to Suits");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Suits ToSuits(this char abbreviation)
        {
            // Uses the same letter table as the string overload, so an upper-case 'S' also throws.
            switch (abbreviation)
            {
                case 's':
                    return Suits.Spades;
                case 'c':
                    return Suits.Clubs;
                case 'h':
                    return Suits.Hearts;
                case 'd':
                    return Suits.Diamonds;
                default:
                    throw new ArgumentException($"Can't convert \"{abbreviation}\" to Suits");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToRank(this Suits suit)
        {
            // Returns the enum's underlying integer, so the rank follows the values declared on
            // Suits and changes if those values change.
            return (int)suit;
        }
    }
}

/*
 * Extension helpers for raw text. ReadDouble reads a number at an index or right after a marker,
 * SplitCards puts separators between two-character card codes, and TryParsePocketCards picks a
 * hold'em or Omaha hand by length.
 */
using System;
using Common;
using ZenreVex.Omaha;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    public static class StringExtensions
    {
        public static double ReadDouble(this string str, string startingStr)
        {
            return ReadDouble(str, 0, startingStr);
        }

        public static double ReadDouble(this string str, int startingIndex = 0, string startingStr = null)
        {
            // The marker is searched for only when startingIndex is 0; with a nonzero index the
            // marker is ignored. For "Pot $12.5" and marker "$", the index becomes 4 + 1 = 5. A
            // missing marker returns 0.
            if (startingIndex == 0 && startingStr != null)
            {
                startingIndex = str.IndexOf(startingStr, startingIndex, StringComparison.Ordinal);
                if (startingIndex == -1) return 0;
                startingIndex += startingStr.Length;
            }

            return new StringReader(str).SkipTo(startingIndex).ReadDouble();
        }

        public static string SplitCards(this string cards, string separator = " ")
        {
            string result = null;
            for (var i = 0; i < cards.Length; i++)
            {
                // A separator goes before each even index except the first and last characters.
                // "AhKd" becomes "Ah Kd", "AhK" stays "AhK", and an empty string returns null.
                if (i%2 == 0 && i != 0 && i != cards.Length - 1) result += separator;
                result += cards[i];
            }
            return result;
        }

        public static IPocketCards TryParsePocketCards(this string str)
        {
            if (str == null) return null;
            str = str.RemoveSpaces();
            // Spaces are removed before the length check. Four characters make a hold'em hand,
            // eight make an Omaha hand, and any other length returns null.
            if (str.Length == 4)
            {
                return new PocketCardsHoldem(str);
            }
            if (str.Length == 8)
            {
                return PocketCardsOmaha.FromCardsString(str);
            }
            return null;
        }
    }
}

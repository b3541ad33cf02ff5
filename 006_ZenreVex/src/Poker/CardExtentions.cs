/*
 * Converts poker card text into ranks, suits and lists of cards. Ranks run from 2 to 14 with the
 * ace high. The string overload throws on an unknown rank, while the char overload returns 0 and
 * suit lookup returns null. GetCards cuts its input into two-character pieces for the Card
 * constructor, whereas TryReadCards and ReadCards pull cards through a StringReader and report
 * failure instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.Poker
{
    public static class CardExtentions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToCardRank(this string rankAbbreviation)
        {
            // Only exact, case-sensitive one-character strings match, so "a", "10" or null fall
            // through to the exception at the end.
            if (rankAbbreviation == "A")
            {
                return 14;
            }
            if (rankAbbreviation == "K")
            {
                return 13;
            }
            if (rankAbbreviation == "Q")
            {
                return 12;
            }
            if (rankAbbreviation == "J")
            {
                return 11;
            }
            if (rankAbbreviation == "T")
            {
                return 10;
            }
            if (rankAbbreviation == "9")
            {
                return 9;
            }
            if (rankAbbreviation == "8")
            {
                return 8;
            }
            if (rankAbbreviation == "7")
            {
                return 7;
            }
            if (rankAbbreviation == "6")
            {
                return 6;
            }
            if (rankAbbreviation == "5")
            {
                return 5;
            }
            if (rankAbbreviation == "4")
            {
                return 4;
            }
            if (rankAbbreviation == "3")
            {
                return 3;
            }
            if (rankAbbreviation == "2")
            {
                return 2;
            }

            throw new ArgumentException(string.Format("Can't convert \"{0}\" to cards rank", rankAbbreviation));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToCardRank(this char abbreviationChar)
        {
            // Digits map by their distance from '0', so '7' gives 7; '0' and '1' go to the else
            // branch and yield 0.
            if ('2' <= abbreviationChar && abbreviationChar <= '9')
            {
                return abbreviationChar - '0';
            }
            else
            {
                if (abbreviationChar == 'A')
                {
                    return 14;
                }
                if (abbreviationChar == 'K')
                {
                    return 13;
                }
                if (abbreviationChar == 'Q')
                {
                    return 12;
                }
                if (abbreviationChar == 'J')
                {
                    return 11;
                }
                if (abbreviationChar == 'T')
                {
                    return 10;
                }
                // 0 marks any unknown character, including lowercase rank letters, so callers must
                // test for it instead of catching an exception.
                return 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Suits? ToCardSuitOrNull(this char suitChar)
        {
            // Only lowercase suit letters are recognized; 'C' or 'x' return null.
            if (suitChar == 'c')
            {
                return Suits.Clubs;
            }
            if (suitChar == 'h')
            {
                return Suits.Hearts;
            }
            if (suitChar == 's')
            {
                return Suits.Spades;
            }
            if (suitChar == 'd')
            {
                return Suits.Diamonds;
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Card> GetCards(this string str)
        {
            List<Card> cards = new List<Card>();
            try
            {
                // Each card takes exactly two characters, so "AsKd" gives two cards. An odd-length
                // string makes the last Substring throw, and that error or any Card constructor
                // error is rewrapped below with the whole input in the message.
                for (int i = 0; i < str.Length; i += 2)
                {
                    cards.Add(new Card(str.Substring(i, 2)));
                }
            }
            catch (Exception ex)
            {
                throw new ArgumentException(string.Format("Can't read cards from \"{0}\"", str), ex);
            }

            return cards;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Card> ReadCards(this string str)
        {
            List<Card> cards = null;
            // A failed read returns null rather than the partial list that TryReadCards leaves in
            // its out parameter.
            if (TryReadCards(str, out cards))
            {
                return cards;
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryReadCards(this string str, out List<Card> cards)
        {
            cards = new List<Card>();
            StringReader reader = new StringReader(str);
            // The loop count assumes two characters per card. The first null from ReadCard ends
            // the loop with false, leaving the cards read so far in the out list.
            for (int i = 0; i < str.Length / 2; i++)
            {
                Card card = reader.ReadCard();
                if (card == null)
                {
                    return false;
                }
                cards.Add(card);
            }

            return true;
        }
    }

    public class PocketCardsExtensions
    {
    }
}

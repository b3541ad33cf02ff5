/*
 * Holds an Omaha player's hole cards in descending order, together with a text abbreviation. Each
 * factory sorts its input descending before calling the private constructor. The constructor
 * derives AbbreviationAhJs from the sorted cards, so the same cards give the same abbreviation
 * whatever order they arrive in. ToString returns that abbreviation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Omaha
{
    public class PocketCardsOmaha : IPocketCards
    {
        public string AbbreviationAhJs { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public List<Card> Cards { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private PocketCardsOmaha(List<Card> cards)
        {
            // The abbreviation is built from each card's Abbreviation in the already sorted order,
            // so it must be computed from the list the factories pass in.
            AbbreviationAhJs = cards.AggregateToStr(x => x.Abbreviation);
            Cards = cards;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PocketCardsOmaha FromCards(params Card[] cards)
        {
            // Only this array overload enforces the four-card count, so an empty or three-card
            // array throws here.
            if (cards.Length != 4)
                throw new InvalidOperationException("Invalid pocket cards count for omaha");

            return new PocketCardsOmaha((from card in cards
                                         orderby card descending
                                         select card).ToList());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PocketCardsOmaha FromCards(List<Card> cards)
        {
            // Accepts a list of any length. ToList builds a new list, so later changes to the
            // caller's list don't reach Cards.
            return new PocketCardsOmaha((from card in cards
                                         orderby card descending
                                         select card).ToList());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PocketCardsOmaha FromCardsString(string cardsString)
        {
            // Trimming and removing spaces happen before ReadCards parses the text. The number of
            // parsed cards is not checked.
            return new PocketCardsOmaha((from card in CardExtentions.ReadCards(cardsString.Trim().RemoveSpaces())
                                         orderby card descending
                                         select card).ToList());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return AbbreviationAhJs;
        }
    }
}

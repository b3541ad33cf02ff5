/*
 * Draws random cards and single-bit card masks over bits 0 to 51, using one Random instance per
 * helper. GetRandomCardMask rejects draws that hit the dead-card mask. GetRandomCardsMasks calls
 * it repeatedly and adds each pick to its local dead mask, so one array holds distinct cards.
 * GenerateRandomCardsMasks lazily yields many such arrays.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    public class RandomCardsHelper
    {
        Random random = new Random();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Card RandomUnfilledCard()
        {
            int rnd = random.Next(1, 52);

            // rnd ranges from 1 to 51. Example: rnd 14 gives rank 14 % 13 + 2 = 3 and suit index
            // (14 - 1) / 13 = 1.
            return Card.UnfilledCard(rnd % 13 + 2, (Suits)((rnd - 1) / 13));
        }

        /// <summary>
        /// Random cards masks generator which avoids conflicts with deadCards
        /// Returns ulong[]
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ulong[]> GenerateRandomCardsMasks(ulong deadCards, int cardsCount, int countToGenerate)
        {
            for (int i = 0; i < countToGenerate; i++)
            {
                // Each array is drawn against the same deadCards, so cards may repeat across
                // different arrays, just not within one array.
                yield return GetRandomCardsMasks(deadCards, cardsCount);
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong[] GetRandomCardsMasks(ulong deadCard, int count)
        {
            var result = new ulong[count];

            for (int i = 0; i < result.Length; i++)
            {
                result[i] = GetRandomCardMask(deadCard);
                // Adding each pick to the local mask prevents duplicates within the array. The
                // caller's value is untouched because ulong is passed by value.
                deadCard |= result[i];
            }

            return result;
        }

        /// <summary>
        /// Random card mask generator which avoids conflicts with deadCards
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong GetRandomCardMask(ulong deadCards)
        {
            ulong result;
            // deadCards must leave at least one of bits 0 to 51 clear, or this loop never ends.
            // Bits above 51 never collide with a draw.
            do
            {
                result = (ulong)1 << random.Next(0, 52);
            }
            while ((deadCards & result) > 0);

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong GetRandomCardMask()
        {
            ulong result = (ulong)1 << random.Next(0, 52);

            return result;
        }
    }
}

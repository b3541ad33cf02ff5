using System.Runtime.CompilerServices;

namespace JalriVo.Common
{
    public static class StringExtensions
    {
        /// <summary>
        /// Separates hand string (for example: Qs3d7h) to [Qs 3d 7h] or any other format using given separator
        /// </summary>
        /// <param name="cards">String with cards</param>
        /// <param name="separator">Separator between cards</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string? SplitCards(this string cards, string separator = " ")
        {
            string? result = null;
            for (var i = 0; i < cards.Length; i++)
            {
                // The last-index check stops an odd-length string from ending in a separator
                // followed by a lone character.
                if (i % 2 == 0 && i != 0 && i != cards.Length - 1)
                {
                    result += separator;
                }

                result += cards[i];
            }

            return result;
        }
    }
}

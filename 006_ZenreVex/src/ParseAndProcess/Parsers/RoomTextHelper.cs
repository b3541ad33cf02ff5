using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Parsers
{
    /// <summary>
    /// What the Winamax, 888poker, PartyPoker and iPoker texts write alike: currencies and
    /// tournament buy-ins.
    /// </summary>
    public static class RoomTextHelper
    {
        private static readonly char[] CurrencySigns = { '$', '€', '£', '¥', '₹' };

        /// <summary>
        /// The currency of the first sign in the text, wherever it stands ("0.05€", "$0.05"), else
        /// of its code (USD, EUR, GBP); null when there is neither.
        /// </summary>
        public static Currencies? ReadCurrency(string text)
        {
            int sign = text.IndexOfAny(CurrencySigns);
            if (sign != -1)
                return new StringReader(text.Substring(sign, 1)).ReadCurrencyFromStart();
            return text.Contains("EUR") ? Currencies.Euro : text.Contains("GBP") ? Currencies.Pound : text.Contains("USD") ? Currencies.Dollar : (Currencies?)null;
        }

        /// <summary>
        /// A buy-in written in parts ("$10 + $1", "2.25€ + 2.25€ + 0.50€"): the fee comes last,
        /// a bounty, when there is one, before it; the buy-in is all but the fee. Parts without a
        /// digit are left out; nothing is set when none is left.
        /// </summary>
        public static void ReadBuyIn(IEnumerable<string> parts, TournamentInfoParsed info, Func<string, double> readAmount)
        {
            List<string> amounts = parts.Where(x => x.Any(char.IsDigit)).ToList();
            if (amounts.Count == 0)
                return;
            info.Currency = amounts.Select(ReadCurrency).FirstOrDefault(x => x != null) ?? info.Currency;
            List<double> values = amounts.Select(readAmount).ToList();
            info.Rake = values.Count > 1 ? values.Last() : 0;
            info.BuyIn = values.Take(Math.Max(1, values.Count - 1)).Sum().RoundDeviation();
            if (values.Count > 2)
                info.Bounty = values[1];
        }
    }
}

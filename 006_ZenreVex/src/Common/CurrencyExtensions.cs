using System;
using System.Windows;
using ZenreVex.Config;
using ZenreVex.DataView;

using ZenreVex.Poker;

namespace ZenreVex.Common
{
    public static class CurrencyExtensions
    {
        public static double DollarTo(this int amount, Currencies currency)
        {
            switch (currency)
            {
                case Currencies.Dollar:
                    return amount;
                case Currencies.Euro:
                    return amount / ConfigCurrencies.I.EuroToUsdRatio;
                case Currencies.Pound:
                    return amount / ConfigCurrencies.I.PountToUsdRatio;
                case Currencies.Yuan:
                    return amount / ConfigCurrencies.I.YuanToUSDRatio;
                case Currencies.IndianRupee:
                    return amount / ConfigCurrencies.I.RupeeToUsdRatio;
                case Currencies.PlayMoney:
                    return 0;
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Same mapping as the int overload; ConvertCurrencies uses this one for its second step.
        /// </summary>
        public static double DollarTo(this double amount, Currencies currency)
        {
            switch (currency)
            {
                case Currencies.Dollar:
                    return amount;
                case Currencies.Euro:
                    return amount / ConfigCurrencies.I.EuroToUsdRatio;
                case Currencies.Pound:
                    return amount / ConfigCurrencies.I.PountToUsdRatio;
                case Currencies.Yuan:
                    return amount / ConfigCurrencies.I.YuanToUSDRatio;
                    case Currencies.IndianRupee:
                    return amount / ConfigCurrencies.I.RupeeToUsdRatio;
                case Currencies.PlayMoney:
                    return 0d;
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Only the five real-money units map; any other unit, such as Chip, throws.
        /// </summary>
        public static Currencies ToCurrencyOrCatch(this AmountUnits units)
        {
            switch (units)
            {
                case AmountUnits.USD:
                    return Currencies.Dollar;
                case AmountUnits.EUR:
                    return Currencies.Euro;
                case AmountUnits.GBP:
                    return Currencies.Pound;
                case AmountUnits.RMB:
                    return Currencies.Yuan;
                case AmountUnits.INR:
                    return Currencies.IndianRupee;
                default:
                    throw new InvalidOperationException(
                        $"Can't amount unints {units} to currency. Probably rebuild stats required.");
            }
        }

        /// <summary>
        /// Same five mappings as ToCurrencyOrCatch, but any other unit gives null, so callers can
        /// test for it instead of catching.
        /// </summary>
        public static Currencies? ToCurrency(this AmountUnits units)
        {
            switch (units)
            {
                case AmountUnits.USD:
                    return Currencies.Dollar;
                case AmountUnits.EUR:
                    return Currencies.Euro;
                case AmountUnits.GBP:
                    return Currencies.Pound;
                case AmountUnits.RMB:
                    return Currencies.Yuan;
                case AmountUnits.INR:
                    return Currencies.IndianRupee;
            }

            return null;
        }

        /// <summary>
        /// PlayMoney maps to Chip here, but Chip does not map back through ToCurrency or
        /// ToCurrencyOrCatch, so this round trip fails. Points and Chips throw.
        /// </summary>
        public static AmountUnits ToAmountUnits(this Currencies currency)
        {
            switch (currency)
            {
                case Currencies.Dollar:
                    return AmountUnits.USD;
                case Currencies.Euro:
                    return AmountUnits.EUR;
                case Currencies.Pound:
                    return AmountUnits.GBP;
                case Currencies.PlayMoney:
                    return AmountUnits.Chip;
                case Currencies.Yuan:
                    return AmountUnits.RMB;
                case Currencies.IndianRupee:
                    return AmountUnits.INR;
                default:
                    throw new InvalidOperationException(
                        $"Can't convert currency {currency} to amount units. Probably rebuild stats required.");
            }
        }

        /// <summary>
        /// Multiplying means each ratio is dollars per one unit of that currency; e.g. 100 euros at
        /// a ratio of 1.1 gives 110 dollars. Points, PlayMoney and Chips count as worth nothing.
        /// </summary>
        public static double ToDollar(this double value, Currencies currency)
        {
            switch (currency)
            {
                case Currencies.Dollar:
                    return value;
                case Currencies.Euro:
                    return value*ConfigCurrencies.I.EuroToUsdRatio;
                case Currencies.Pound:
                    return value*ConfigCurrencies.I.PountToUsdRatio;
                case Currencies.Yuan:
                    return value*ConfigCurrencies.I.YuanToUSDRatio;
                case Currencies.IndianRupee:
                    return value*ConfigCurrencies.I.RupeeToUsdRatio;
                case Currencies.Points:
                case Currencies.PlayMoney:
                case Currencies.Chips:
                    return 0;
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Widens to double, converts, then narrows the result back to float.
        /// </summary>
        public static float ToDollar(this float value, Currencies currency)
            => (float)ToDollar((double)value, currency);

        /// <summary>
        /// Reads the target MainCurrency from ConfigCurrencies.I on every call, so a changed
        /// setting takes effect at once.
        /// </summary>
        public static double InMainCurrency(this int value, Currencies from)
            => (value).ConvertCurrencies(from, ConfigCurrencies.I.MainCurrency);

        public static double ConvertCurrencies(this int value, Currencies from, Currencies to)
            => ((double)value).ConvertCurrencies(from, to);

        public static float ConvertCurrencies(this float value, Currencies from, Currencies to)
            => (float)((double)value).ConvertCurrencies(from, to);

        /// <summary>
        /// Example: 100 pounds to euros with PountToUsdRatio 1.25 and EuroToUsdRatio 1.1 gives 125
        /// dollars, then about 113.64 euros.
        /// </summary>
        public static double ConvertCurrencies(this double value, Currencies from, Currencies to)
        {
            // Without this check, Chips to Chips would throw in DollarTo. With it, equal
            // currencies keep their amount, while Chips to Dollar gives 0 and Dollar to Chips
            // throws.
            if (from == to) return value;
            return value.ToDollar(from).DollarTo(to);
        }

        /// <summary>
        /// Matches only the exact single symbols that ToAbbreviation produces for the five real
        /// currencies. "Pt", null and any other text reach the throw.
        /// </summary>
        public static Currencies ReadCurrency(this string str)
        {
            switch (str)
            {
                case "$":
                    return Currencies.Dollar;
                case "€":
                    return Currencies.Euro;
                case "£":
                    return Currencies.Pound;
                case "¥":
                    return Currencies.Yuan;
                case "₹":
                    return Currencies.IndianRupee;
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// PlayMoney and Chips give null, so callers must handle a missing symbol.
        /// </summary>
        public static string ToAbbreviation(this Currencies currency)
        {
            switch (currency)
            {
                case Currencies.Dollar:
                    return "$";
                case Currencies.Euro:
                    return "€";
                case Currencies.Pound:
                    return "£";
                case Currencies.Yuan:
                    return "¥";
                    case Currencies.Points:
                    return "Pt";
                    case Currencies.IndianRupee:
                    return "₹";
                case Currencies.PlayMoney:
                    return null;
                case Currencies.Chips:
                    return null;
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Maps one-to-one to the JalriVo enum; PlayMoney has no counterpart there.
        /// </summary>
        public static Currencies ToCurrencies(this JalriVo.Currency c)
        {
            // Points and Chips also have counterparts; any other value throws.
            switch (c)
            {
                case JalriVo.Currency.Dollar:
                    return Currencies.Dollar;
                case JalriVo.Currency.Euro:
                    return Currencies.Euro;
                case JalriVo.Currency.Pound:
                    return Currencies.Pound;
                case JalriVo.Currency.Yuan:
                    return Currencies.Yuan;
                case JalriVo.Currency.Points:
                    return Currencies.Points;
                case JalriVo.Currency.Chips:
                    return Currencies.Chips;
                case JalriVo.Currency.IndianRupee:
                    return Currencies.IndianRupee;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Inverse of ToCurrencies; PlayMoney has no case and throws.
        /// </summary>
        public static JalriVo.Currency ToCurrency(this Currencies c)
        {
            switch (c)
            {
                case Currencies.Dollar:
                    return JalriVo.Currency.Dollar;
                case Currencies.Euro:
                    return JalriVo.Currency.Euro;
                case Currencies.Pound:
                    return JalriVo.Currency.Pound;
                case Currencies.Yuan:
                    return JalriVo.Currency.Yuan;
                case Currencies.Points:
                    return JalriVo.Currency.Points;
                case Currencies.Chips:
                    return JalriVo.Currency.Chips;
                case Currencies.IndianRupee:
                    return JalriVo.Currency.IndianRupee;
                default:
                    throw new NotImplementedException();
            }
        }
    }
}

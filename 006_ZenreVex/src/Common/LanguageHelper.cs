using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using ZenreVex.Config;

namespace ZenreVex.Common
{
    /// <summary>
    /// The language the system asks for, and the word endings that go with numbers in each
    /// language.
    /// </summary>
    public static class LanguageHelper
    {
        private static CultureInfo _systemUICulture;

        /// <summary>
        /// Called first thing at start, before the program sets its own culture from the
        /// configuration: keeps the system's UI culture, so the default language stays the
        /// system's one afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnPreviewApplicatonLoading()
        {
            _systemUICulture = Thread.CurrentThread.CurrentUICulture;
        }

        /// <summary>
        /// Russian for a Russian system, English for any other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Languages GetDefaultLanguage()
        {
            CultureInfo culture = _systemUICulture ?? Thread.CurrentThread.CurrentUICulture;

            return culture.TwoLetterISOLanguageName == "ru" ? Languages.Русский : Languages.English;
        }

        /// <summary>
        /// The ending that follows the root word (a resource such as "Month") for the given count,
        /// e.g. "s" after "Month" for 3 in English, "а" after "месяц" for 3 in Russian.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetNumericSuffix(int count, NumericStringKeys key, Languages language)
        {
            if (language == Languages.English)
                return key == NumericStringKeys.Last || count == 1 ? "" : "s";

            // Russian has three forms: for 1, 21, 31 ...; for 2-4, 22-24 ...; for the rest,
            // 11-14 included.
            int form = count % 10 == 1 && count % 100 != 11 ? 0
                : count % 10 >= 2 && count % 10 <= 4 && (count % 100 < 12 || count % 100 > 14) ? 1
                : 2;

            switch (key)
            {
                case NumericStringKeys.Last:
                    return form == 0 ? "ий" : "ие";
                case NumericStringKeys.Months:
                    return new[] { "", "а", "ев" }[form];
                default:
                    return new[] { "", "а", "ов" }[form];
            }
        }
    }
}

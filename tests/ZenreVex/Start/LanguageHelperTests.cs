/*
 * Tests LanguageHelper in two ways. The default language must come from the UI culture captured by
 * OnPreviewApplicatonLoading, not from whatever culture the thread holds later. GetNumericSuffix
 * must give the ending a count needs for a key, in English and in Russian.
 */
using System.Globalization;
using System.Threading;
using ZenreVex.Common;
using ZenreVex.Config;
using Xunit;

namespace CalsaLia.Tests.Start
{
    public class LanguageHelperTests
    {
        [Fact]
        public void DefaultLanguageIsTheSystemsOneFromBeforeTheProgramSetsItsOwn()
        {
            // The UI culture belongs to the thread and other tests may rely on it, so it is kept
            // here and restored in finally.
            CultureInfo original = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("ru-RU");
                LanguageHelper.OnPreviewApplicatonLoading();
                // The program then switches to the configured language.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                // Still Russian although the thread is now English, because only the culture
                // captured at the last call counts.
                Assert.Equal(Languages.Русский, LanguageHelper.GetDefaultLanguage());

                LanguageHelper.OnPreviewApplicatonLoading();
                Assert.Equal(Languages.English, LanguageHelper.GetDefaultLanguage());

                // A culture of neither language falls back to English.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
                LanguageHelper.OnPreviewApplicatonLoading();
                Assert.Equal(Languages.English, LanguageHelper.GetDefaultLanguage());
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = original;
                // Capturing again after the restore leaves LanguageHelper holding the real culture
                // for later tests.
                LanguageHelper.OnPreviewApplicatonLoading();
            }
        }

        [Fact]
        public void EnglishAddsPluralSOnlyToCountedWords()
        {
            // One month takes no ending; three take s.
            Assert.Equal("", LanguageHelper.GetNumericSuffix(1, NumericStringKeys.Months, Languages.English));
            Assert.Equal("s", LanguageHelper.GetNumericSuffix(3, NumericStringKeys.Months, Languages.English));
            // Zero also counts as plural in English.
            Assert.Equal("s", LanguageHelper.GetNumericSuffix(0, NumericStringKeys.Players, Languages.English));
            // The Last key has no English ending, even for 6.
            Assert.Equal("", LanguageHelper.GetNumericSuffix(6, NumericStringKeys.Last, Languages.English));
        }

        [Fact]
        public void RussianPicksOneOfThreeFormsByTheLastDigits()
        {
            // 1, 21, 101: one; 2-4, 22-24: few; 0, 5-20 and 111-114: many.
            Assert.Equal("", LanguageHelper.GetNumericSuffix(21, NumericStringKeys.Months, Languages.Русский));
            Assert.Equal("а", LanguageHelper.GetNumericSuffix(3, NumericStringKeys.Months, Languages.Русский));
            // 11 ends in 1 and 12 in 2, yet both take ев because their last two digits fall in the
            // teens.
            Assert.Equal("ев", LanguageHelper.GetNumericSuffix(11, NumericStringKeys.Months, Languages.Русский));
            Assert.Equal("ев", LanguageHelper.GetNumericSuffix(12, NumericStringKeys.Months, Languages.Русский));
            Assert.Equal("а", LanguageHelper.GetNumericSuffix(22, NumericStringKeys.Players, Languages.Русский));
            Assert.Equal("ов", LanguageHelper.GetNumericSuffix(114, NumericStringKeys.Players, Languages.Русский));
            // The Last key has its own pair of endings, one for 1 and another for 6, unlike the
            // month and player keys.
            Assert.Equal("ий", LanguageHelper.GetNumericSuffix(1, NumericStringKeys.Last, Languages.Русский));
            Assert.Equal("ие", LanguageHelper.GetNumericSuffix(6, NumericStringKeys.Last, Languages.Русский));
        }
    }
}

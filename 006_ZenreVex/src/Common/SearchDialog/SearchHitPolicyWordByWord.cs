using Common;
using System;
using System.Linq;

namespace ZenreVex.Common.SearchDialog
{
    public class SearchHitPolicyWordByWord : ISearchHitPolicy
    {
        private string lastSearchedText;
        private string[] splittedSearchedText;

        /// <summary>
        /// Priority is 0 for a prefix, 1 for a substring, 2 when all words appear, and int.MaxValue
        /// for no hit. searchedText is compared as given, while text is lowercased.
        /// </summary>
        public int GetHitSearchedTextPriority(string text, string searchedText)
        {
            if (string.IsNullOrWhiteSpace(text))
                return Int32.MaxValue;

            text = text.ToLower();

            //if current text contains search, its 100% hit because search text its already a substring from it.
            if (text.Contains(searchedText))
                return text.StartsWith(searchedText) ? 0 : 1;
            
            //check special space char sequence search
            if (lastSearchedText != searchedText)
            {
                // The split is cached per searched text, so it runs once per search rather than
                // once per item.
                lastSearchedText = searchedText;
                // Empty pieces from repeated spaces are dropped, so "a  b" becomes ["a","b"].
                splittedSearchedText = searchedText.Split(new[] { ' ' }).NotEqual("").ToArray();
            }
            
            // At least two words are required. A single word was already covered by the Contains
            // check above.
            if (splittedSearchedText.Length > 1 && splittedSearchedText.All(x => text.Contains(x)))
                return 2;

            return Int32.MaxValue;
        }
    }
}

/*
 * Exception that carries the tournament summary text; ToString lays out message, summary, stack
 * trace and inner exception under separate headings.
 */
using System;

namespace ZenreVex.Common
{
    public class TournamentSummaryParsingException : Exception
    {
        private string _summaryTest;

        public string SummaryTest
        {
            get { return _summaryTest; }
            set { _summaryTest = value; }
        }

        public override string ToString()
        {
            return
                $"{Message}\nHh\n{SummaryTest}\n\nStackTrace\n{StackTrace}\n\nInnerStackTrace\n{InnerException}";
        }
    }
}

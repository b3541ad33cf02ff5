using System;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// A failure to parse a hand history or summary, carrying the text that failed.
    /// </summary>
    public class HandParsingException : Exception
    {
        public HandParsingException(string message, string hh, Exception innerException = null) : base(message, innerException)
        {
            HH = hh;
        }

        public string HH { get; }
    }
}

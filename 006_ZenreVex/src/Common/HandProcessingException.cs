using System;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Common
{
    /// <summary>
    /// Wraps an error thrown while a parsed hand is processed, naming the hand's game number.
    /// </summary>
    public class HandProcessingException : Exception
    {
        public HandProcessingException(Hand hand, Exception innerException)
            : base("Error processing hand #" + hand.GameNumber, innerException)
        {
        }
    }
}

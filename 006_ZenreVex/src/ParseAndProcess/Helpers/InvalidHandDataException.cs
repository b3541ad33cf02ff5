/*
 * An exception for hand data that fails a check. It can carry the offending Hand for the catcher
 * to inspect, and Hand is null when none was passed.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class InvalidHandDataException : Exception
    {
        private readonly Hand _hand;

        public InvalidHandDataException(string message, Hand hand = null) : base(message)
        {
            _hand = hand;
        }

        public Hand Hand
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _hand; }
        }
    }
}

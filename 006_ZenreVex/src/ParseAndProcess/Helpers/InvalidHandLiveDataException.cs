/*
 * An exception that carries only a message, with no data beyond what Exception holds.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class InvalidHandLiveDataException : Exception
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InvalidHandLiveDataException(string msg)
            : base(msg)
        {

        }
    }
}

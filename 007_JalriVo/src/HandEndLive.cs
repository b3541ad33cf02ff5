/*
 * Marks the end of a hand; it carries no data, and Clone returns a new instance.
 */
using System.Runtime.CompilerServices;

namespace JalriVo
{
    public class HandEndLive : ILiveAction
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ILiveAction Clone()
        {
            return new HandEndLive();
        }
    }
}

using System.Collections.Generic;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView.HandList
{
    /// <summary>
    /// The hands of a hand list, all given at once; a replayer opened from one of them lists them.
    /// </summary>
    public class HandViewCollection : ThreadSafeObservableCollection<HandViewProps>, IReplayerHandListProvider
    {
        public HandViewCollection(List<HandViewProps> hands, SessionAdvanced log) : base(hands)
        {
        }
    }
}

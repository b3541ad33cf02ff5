using System.Collections.Generic;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView.HandList
{
    /// <summary>
    /// The hands of a hand list, all given at once.
    /// </summary>
    public class HandViewCollection : ThreadSafeObservableCollection<HandViewProps>
    {
        public HandViewCollection(List<HandViewProps> hands, SessionAdvanced log) : base(hands)
        {
        }
    }
}

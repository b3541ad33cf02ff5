/*
 * Holds the inputs a hand view is built from, with a filter that is resolved lazily.
 */
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.DataView.HandList;

namespace ZenreVex.DataView.Controls
{
    public class HandViewContext
    {
        public IReplayerHandListProvider ReplayerHandListProvider;
        public List<NoteGroup> NoteGroups;
        public int FilterId;
        public Filter CustomFilter;
        public ConfigHandView Config;
        public bool IsMarkedHandsList;
        public IFocusedPlayerProvider IFocusedPlayerProvider;

        private Filter _filter;
        /// <summary>
        /// CustomFilter wins over FilterId. The first non-null result is cached, so later changes
        /// to either field are ignored.
        /// </summary>
        public Filter Filter => _filter ?? (_filter = CustomFilter ?? FilterId.GetFilter());
    }
}

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The hands the replayer's hand list shows: all of its hands, or those a filter keeps.
    /// </summary>
    public class ReplayerHandsCollection : ObservableCollection<ReplayerHandListItemViewModel>
    {
        private List<ReplayerHandListItemViewModel> allHands;

        /// <summary>
        /// Shows only the hands the filter keeps; ClearFilter shows all again.
        /// </summary>
        public Task ApplyFilter(ReplayerHandListFilter filter)
        {
            if (allHands == null)
            {
                allHands = this.ToList();
            }

            Show(allHands.Where(x => filter.IsHit(x.Model.Hand)).ToList());
            return Task.FromResult(0);
        }

        public Task ClearFilter()
        {
            if (allHands != null)
            {
                Show(allHands);
                allHands = null;
            }

            return Task.FromResult(0);
        }

        /// <summary>
        /// A hand removed while filtered does not come back with ClearFilter.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            allHands?.Remove(this[index]);
            base.RemoveItem(index);
        }

        private void Show(List<ReplayerHandListItemViewModel> hands)
        {
            Clear();
            foreach (var hand in hands)
            {
                Add(hand);
            }
        }
    }
}

/*
 * Exposes the preflop range groups as an ObservableCollection. SetModel refills the collection
 * from the list, and GetModel hands the collection back as a new list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// The action-profit range groups of the preflop chart settings, as an editable list.
    /// </summary>
    public class PreflopRangeGroupsListViewModel : ViewModelBase<List<PreflopRangeGroup>>
    {
        /// <summary>
        /// Initialized in its declaration, so it already exists when a base constructor runs. It is
        /// never replaced, which keeps bindings to it valid.
        /// </summary>
        public ObservableCollection<PreflopRangeGroup> Items { get; } = new ObservableCollection<PreflopRangeGroup>();

        public PreflopRangeGroupsListViewModel(List<PreflopRangeGroup> model) : base(model)
        {
        }

        public override void SetModel(List<PreflopRangeGroup> model)
        {
            // Clears and refills the same collection instead of creating a new one, so bound views
            // see the change through collection notifications.
            Items.Clear();
            foreach (PreflopRangeGroup group in model)
                Items.Add(group);
        }

        public override List<PreflopRangeGroup> GetModel(List<PreflopRangeGroup> model)
        {
            // Ignores the model argument and returns a new List built from the current Items in
            // their current order.
            return Items.ToList();
        }
    }
}

using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A list of filters in the display options (the filters a hand must hit, or must not); a filter
    /// dragged from the filters tree onto it is added.
    /// </summary>
    public class FiltersListViewModel : ListViewModel<Filter, MultiEntityViewModel<Filter>>, IDropReceiver<Filter>
    {
        public FiltersListViewModel(List<Filter> model) : base(model)
        {
        }

        public void Receive(Filter filter)
        {
            AddItem(CreateViewModelInstance(filter));
        }
    }
}

/*
 * Edit-side wrapper for a FilterStatRange. SetModel copies the model's range, minimum
 * opportunities count and filter id into bindable properties, and GetModel writes them back into a
 * given model. Each setter raises PropertyChanged with the property's name so bound views refresh.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    public class FilterStatRangeViewModel : ViewModelBase<FilterStatRange>
    {
        private RangeViewModel range;
        public RangeViewModel Range
        {
            get { return range; }
            set
            {
                range = value;
                RaisePropertyChanged("Range");
            }
        }

        private int minOpportuniesCount;
        public int MinOpportuniesCount
        {
            get { return minOpportuniesCount; }
            set
            {
                minOpportuniesCount = value;
                RaisePropertyChanged("MinOpportuniesCount");
            }
        }

        private SelectableMultiEntityViewModel<Filter> filter;
        public SelectableMultiEntityViewModel<Filter> Filter
        {
            get { return filter; }
            set
            {
                filter = value;
                RaisePropertyChanged("Filter");
            }
        }

        public FilterStatRangeViewModel(FilterStatRange model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public override void SetModel(FilterStatRange model)
        {
            // The second argument is the Range of a freshly built FilterStatRange rather than of
            // the edited model, and the right end cannot be set to infinity.
            Range = new RangeViewModel(model.Range, new FilterStatRange().Range, null) { IsRightInfinityPossible = false };
            MinOpportuniesCount = model.MinOpportuniesCount;
            // The stored id is resolved to a Filter entity for the selection.
            Filter = new SelectableMultiEntityViewModel<Filter>(model.FilterId.GetEntity<Filter>(), true);
        }

        public override FilterStatRange GetModel(FilterStatRange model)
        {
            model.Range = Range.GetModel();
            model.MinOpportuniesCount = MinOpportuniesCount;
            // No selected filter gives 0: a null result from Filter.GetModel() makes the ?. yield
            // null, and ?? substitutes 0.
            model.FilterId = Filter.GetModel()?.Id ?? 0;
            // The same instance that was passed in is changed and returned.
            return model;
        }
    }
}

using System;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The preflop tab of the filter editor. It shows the filter's hand details (the filter view
    /// model edits the second-diagram flag); it tells the filter view model when it gets selected.
    /// </summary>
    public class PreflopTabViewModel : global::Common.ViewModelBase<Filter>, ISelectable
    {
        private bool _isSelected;

        public event Action<PreflopTabViewModel> Selected = x => { };

        public PreflopTabViewModel(Filter model) : base(model)
        {
        }

        private HandDetailsViewModel handDetails;

        public HandDetailsViewModel HandDetails
        {
            get => handDetails;
            private set
            {
                handDetails = value;
                RaisePropertyChanged(nameof(HandDetails));
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                var changed = _isSelected != value;
                _isSelected = value;

                if (changed && value)
                    Selected(this);

                RaisePropertyChanged("IsSelected");
            }
        }

        public override void SetModel(Filter model)
        {
            HandDetails = new HandDetailsViewModel(model);
        }

        public override Filter GetModel(Filter model)
        {
            return HandDetails.GetModel(model);
        }
    }
}

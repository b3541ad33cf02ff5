using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Edits the details of one street of a filter: the players count and the pot at the start of
    /// the street. A missing range edits as its default (2 to 10 players, a pot from zero up), and
    /// IsDefaultChanged is raised whenever an edit makes the details default or not.
    /// </summary>
    public class StreetDetailsViewModel : ViewModelBase<StreetDetails>
    {
        private RangeViewModel initialPlayersCountRange;
        private RangeViewModel initialPotRange;
        private bool isDefault;

        public event Action IsDefaultChanged = delegate { };

        public StreetDetailsViewModel(StreetDetails model, Streets street, bool setModel)
            : base(model, setModel)
        {
            Street = street;
        }

        public Streets Street { get; }

        public RangeViewModel InitialPlayersCountRange
        {
            get { return initialPlayersCountRange; }
            set { initialPlayersCountRange = value; RaisePropertyChanged(nameof(InitialPlayersCountRange)); }
        }

        public RangeViewModel InitialPotRange
        {
            get { return initialPotRange; }
            set { initialPotRange = value; RaisePropertyChanged(nameof(InitialPotRange)); }
        }

        public bool IsDefault
        {
            get { return isDefault; }
            private set
            {
                if (isDefault == value)
                    return;

                isDefault = value;
                RaisePropertyChanged(nameof(IsDefault));
                IsDefaultChanged();
            }
        }

        public override void SetModel(StreetDetails model)
        {
            InitialPlayersCountRange = new RangeViewModel(model.InitialPlayersCountRange ?? new Range(2, 10), this);
            InitialPotRange = new RangeViewModel(model.InitialPotRange ?? Range.ZeroToInf, this);
            InitialPlayersCountRange.PropertyChanged += (sender, args) => UpdateIsDefault();
            InitialPotRange.PropertyChanged += (sender, args) => UpdateIsDefault();
            isDefault = GetModel(new StreetDetails()).IsDefault();
        }

        public override StreetDetails GetModel(StreetDetails model)
        {
            model.InitialPlayersCountRange = InitialPlayersCountRange.GetModel();
            model.InitialPotRange = InitialPotRange.GetModel();
            return model;
        }

        private void UpdateIsDefault()
        {
            IsDefault = GetModel(new StreetDetails()).IsDefault();
        }
    }
}

/*
 * Mirrors a GameType filter as bindable properties. SetModel copies the model's flags, ranges and
 * room into the view model, and GetModel writes them back onto a given GameType and returns it.
 * The flag setters keep three groups exclusive (Holdem versus Omaha, Cash versus Tourney, and the
 * four betting-limit flags) by clearing the other members whenever one is set true. Ranges are
 * wrapped in RangeViewModel and the room in NullableItem, and GetModel dereferences these
 * wrappers, so they must be set, as SetModel does, before it is called.
 */
using Common;
using ZenreVex.Poker;
using ZenreVex.Common;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.Config
{
    public class GameTypeViewModel : ViewModelBase<GameType>
    {
        #region FiealdVeriable


        /// <summary>
        /// Choices offered for Room; nothing in this class fills it. The setter notifies, so a
        /// replaced list reaches the view.
        /// </summary>
        private List<NullableItem<Rooms?>> _avaliableRoom;
        private bool _bIsHoldem;
        private bool _bIsOmaha;
        private bool _bIsNoLimit;
        private bool _bIsLimit;
        private bool _bIsPotLimit;
        private bool _bIsCash;
        private bool _bIsTourney;
        private bool _bIsZoom;
        private bool _bIsCap;
        private bool _hasStraddle;
        private RangeViewModel _rangePlayers;
        private RangeViewModel _rangeTableSize;
        private RangeViewModel _rangeAnte;
        private RangeViewModel _rangeBBAmount;
        private bool _isNoLimitOrPotLimit;
        /// <summary>
        /// Wrapper around the model's nullable room; GetModel stores its Value back on the model.
        /// </summary>
        NullableItem<Rooms?> _room;

        #endregion


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(GameType model)
        {
            // Flags go through the property setters, so the exclusive-group rules run during
            // loading and, within a group, a later true assignment clears an earlier one. For
            // example, a model with IsLimit and IsNoLimitOrPotLimit both true ends with only
            // IsNoLimitOrPotLimit set, and one with IsCash and IsTourney both true keeps only
            // IsTourney.
            IsOmaha = model.IsOmaha;
            IsNoLimit = model.IsNoLimit;
            IsLimit = model.IsLimit;
            IsPotLimit = model.IsPotLimit;
            IsNoLimitOrPotLimit = model.IsNoLimitOrPotLimit;
            IsCash = model.IsCash;
            IsTourney = model.IsTourney;
            IsZoom = model.IsZoom;
            IsCap = model.IsCap;
            HasStraddle = model.HasStraddlePoster;
            // Players-in-hand and table-size ranges get IsRightInfinityPossible turned off, unlike
            // the blind and ante ranges below.
            PlayersInHandRange = new RangeViewModel(model.PlayersInHandRange, null, null) { IsRightInfinityPossible = false };
            TableSizeRange = new RangeViewModel(model.TableSizeRange, null, null) { IsRightInfinityPossible = false };
            // IsHoldem is assigned after IsOmaha, so if the model has both true, Holdem wins and
            // IsOmaha is cleared.
            IsHoldem = model.IsHoldem;

            BBAmountRange = new RangeViewModel(model.BBAmountRange, null, null);
            Ante = new RangeViewModel(model.AnteRange, null, null);

            Room = new NullableItem<Rooms?>(model.Room);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override GameType GetModel(GameType model)
        {
            // Writes onto the passed instance and returns that same object. Every true assignment
            // clears the rest of its group, so at most one flag per group is written true, and a
            // model loaded with conflicting flags comes back consistent.
            model.IsNoLimit = IsNoLimit;
            model.IsLimit = IsLimit;
            model.IsPotLimit = IsPotLimit;
            model.IsCash = IsCash;
            model.IsTourney = IsTourney;

            // Each range converts itself back through its own GetModel; a range left null makes
            // these calls throw.
            model.BBAmountRange = BBAmountRange.GetModel();
            model.AnteRange = Ante.GetModel();

            model.IsNoLimitOrPotLimit = IsNoLimitOrPotLimit;
            model.IsZoom = IsZoom;
            model.IsCap = IsCap;
            model.HasStraddlePoster = HasStraddle;
            model.PlayersInHandRange = PlayersInHandRange.GetModel();
            model.TableSizeRange = TableSizeRange.GetModel();

            model.IsOmaha = IsOmaha;
            model.IsHoldem = IsHoldem;

            model.Room = Room.Value;

            return model;
        }



        #region PropertyBindings

        public List<NullableItem<Rooms?>> AvailableRooms
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _avaliableRoom; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _avaliableRoom = value; RaisePropertyChanged("AvailableRooms"); }
        }

        public bool IsHoldem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bIsHoldem; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Omaha is cleared before this field changes, so a handler reacting to the IsOmaha
                // notification still sees the old IsHoldem value. Setting false leaves IsOmaha
                // alone, which keeps the two setters from recursing into each other.
                if (value == true)
                    IsOmaha = false;

                _bIsHoldem = value;
                RaisePropertyChanged("IsHoldem");
            }
        }

        public bool IsOmaha
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bIsOmaha; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == true)
                    IsHoldem = false;

                _bIsOmaha = value;
                RaisePropertyChanged("IsOmaha");
            }
        }

        public bool IsNoLimit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bIsNoLimit; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The field is assigned before the other limit flags are cleared. Those calls pass
                // false, which never cascades back, so there is no recursion.
                _bIsNoLimit = value;

                if (value == true)
                {
                    IsPotLimit = false;
                    IsLimit = false;
                    IsNoLimitOrPotLimit = false;
                }

                RaisePropertyChanged("IsNoLimit");
            }
        }

        public bool IsLimit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bIsLimit; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _bIsLimit = value;

                // Same four-way rule as IsNoLimit: a true value clears the other three limit
                // flags, including IsNoLimitOrPotLimit.
                if (value == true)
                {
                    IsPotLimit = false;
                    IsNoLimit = false;
                    IsNoLimitOrPotLimit = false;
                }

                RaisePropertyChanged("IsLimit");
            }
        }

        public bool IsPotLimit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bIsPotLimit; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _bIsPotLimit = value;

                // Pot limit belongs to the same group, so setting it true also clears
                // IsNoLimitOrPotLimit, even though that flag's name covers pot limit.
                if (value == true)
                {
                    IsLimit = false;
                    IsNoLimit = false;
                    IsNoLimitOrPotLimit = false;
                }

                RaisePropertyChanged("IsPotLimit");
            }
        }

        public bool IsCash
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bIsCash; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Cash and tourney exclude each other only when one becomes true; both may be
                // false at once, for example for a model with neither set.
                _bIsCash = value;

                if (value == true)
                    IsTourney = false;

                RaisePropertyChanged("IsCash");
            }
        }

        public bool IsTourney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bIsTourney; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _bIsTourney = value;

                if (value == true)
                    IsCash = false;

                RaisePropertyChanged("IsTourney");
            }
        }

        /// <summary>
        /// Maps to the model's HasStraddlePoster in both SetModel and GetModel.
        /// </summary>
        public bool HasStraddle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _hasStraddle; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _hasStraddle = value; RaisePropertyChanged("HasStraddle"); }
        }

        /// <summary>
        /// IsZoom and IsCap belong to no exclusive group; their setters only store the value and
        /// notify.
        /// </summary>
        public bool IsZoom
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bIsZoom; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _bIsZoom = value; RaisePropertyChanged("IsZoom"); }
        }

        public bool IsCap
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bIsCap; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _bIsCap = value; RaisePropertyChanged("IsCap"); }
        }

        public RangeViewModel PlayersInHandRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _rangePlayers; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _rangePlayers = value; RaisePropertyChanged("PlayersInHandRange"); }
        }

        public RangeViewModel TableSizeRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _rangeTableSize; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _rangeTableSize = value; RaisePropertyChanged("TableSizeRange"); }
        }

        public RangeViewModel BBAmountRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _rangeBBAmount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _rangeBBAmount = value; RaisePropertyChanged("BBAmountRange"); }
        }

        public RangeViewModel Ante
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _rangeAnte; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _rangeAnte = value; RaisePropertyChanged("Ante"); }
        }

        public bool IsNoLimitOrPotLimit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isNoLimitOrPotLimit; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isNoLimitOrPotLimit = value;

                // Setting this combined flag true clears the three single limit flags, so a filter
                // holds either one exact limit type or this combined choice, never both.
                if (value == true)
                {
                    IsPotLimit = false;
                    IsLimit = false;
                    IsNoLimit = false;
                }

                RaisePropertyChanged("IsNoLimitOrPotLimit");
            }
        }

        public NullableItem<Rooms?> Room
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _room; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _room = value; RaisePropertyChanged("Room"); }
        }
        #endregion
    }
}

/*
 * Wraps a BaseStatsRange model in five RangeViewModel children, one each for VPIP, PFR, their
 * difference, limp and hands. Any property change in a child is relayed as a single Changed event
 * that carries this view model. SetModel builds new children from the model and subscribes to
 * them. GetModel copies each child's current range back into the model it receives. IsDefault
 * reports whether every range still equals Range.ZeroTo100Instance, with hands compared against
 * Range.ZeroToInfInstance.
 */
using System;
using System.ComponentModel;
using ZenreVex.RangeResearch;
using Common;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    public class BaseStatsRangeViewModel : ViewModelBase<BaseStatsRange>, IHasIsDefault
    {
        /// <summary>
        /// Raised only from child PropertyChanged notifications; assigning a new child through one
        /// of the properties below does not raise it.
        /// </summary>
        public event Action<BaseStatsRangeViewModel> Changed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BaseStatsRangeViewModel(BaseStatsRange model, bool setModel = true, object parent = null) :
            base(model, setModel, parent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(BaseStatsRange model)
        {
            // IsRightInfinityPossible is turned off for the four percentage ranges, while Hands is
            // built without setting it, so it keeps RangeViewModel's own default.
            Vpip = new RangeViewModel(model.VpipRange)
            {
                IsRightInfinityPossible = false
            };

            Pfr = new RangeViewModel(model.PfrRange)
            {
                IsRightInfinityPossible = false
            };

            VpipPfrDifference = new RangeViewModel(model.VpipPfrDifference)
            {
                IsRightInfinityPossible = false
            };

            Limp = new RangeViewModel(model.LimpRange)
            {
                IsRightInfinityPossible = false
            };

            Hands = new RangeViewModel(model.HandsRange);

            // Handlers are attached only after all five children exist, so building them does not
            // fire Changed, but any later edit in a child does.
            Vpip.PropertyChanged += OnProperyChanged;
            Pfr.PropertyChanged += OnProperyChanged;
            VpipPfrDifference.PropertyChanged += OnProperyChanged;
            Limp.PropertyChanged += OnProperyChanged;
            Hands.PropertyChanged += OnProperyChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override BaseStatsRange GetModel(BaseStatsRange model)
        {
            // Each model range is set from its child's GetModel, and the same model argument is
            // returned, so callers can pass an existing instance to be filled.
            model.VpipRange = Vpip.GetModel();

            model.LimpRange = Limp.GetModel();
            model.HandsRange = Hands.GetModel();

            model.PfrRange = Pfr.GetModel();
            model.VpipPfrDifference = VpipPfrDifference.GetModel();

            return model;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDefault()
        {
            // The comparison calls RangeViewModel.Equals with a Range argument, so the result
            // depends on that override. All five must match, and the && chain stops at the first
            // mismatch.
            return Vpip.Equals(Range.ZeroTo100Instance) &&
                   Pfr.Equals(Range.ZeroTo100Instance) &&
                   VpipPfrDifference.Equals(Range.ZeroTo100Instance) &&
                   Limp.Equals(Range.ZeroTo100Instance) &&
                   Hands.Equals(Range.ZeroToInfInstance);
        }

        
        /// <summary>
        /// Each child setter replaces the reference and raises PropertyChanged for bindings. It
        /// does not attach OnProperyChanged to the new child; only SetModel does that.
        /// </summary>
        private RangeViewModel vpip;
        public RangeViewModel Vpip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return vpip; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                vpip = value;
                RaisePropertyChanged("Vpip");
            }
        }

        private RangeViewModel pfr;
        public RangeViewModel Pfr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return pfr; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                pfr = value;
                RaisePropertyChanged("Pfr");
            }
        }

        private RangeViewModel vpipPfrDifference;
        public RangeViewModel VpipPfrDifference
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return vpipPfrDifference; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                vpipPfrDifference = value;
                RaisePropertyChanged("VpipPfrDifference");
            }
        }

        private RangeViewModel limp;
        public RangeViewModel Limp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return limp; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                limp = value;
                RaisePropertyChanged("Limp");
            }
        }

        private RangeViewModel hands;
        public RangeViewModel Hands
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return hands; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                hands = value;
                RaisePropertyChanged("Hands");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnProperyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender and property name are ignored, so any change in any child is reported as
            // a change of the whole set. The ?. skips the call when nothing is subscribed.
            Changed?.Invoke(this);
        }
    }
}

using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a range's left and right ends. Callers also name the range they treat as the default,
    /// kept as DefaultValue for them to compare against.
    /// </summary>
    public class RangeViewModel : ViewModelBase<Range>
    {
        private double left;
        private double right;
        private bool isLeftInfinityPossible = true;
        private bool isRightInfinityPossible = true;

        public RangeViewModel(Range model, Range defaultRange = null, object parent = null) : base(model, true, parent)
        {
            DefaultValue = defaultRange;
            PropertyChanged += (s, e) => Changed?.Invoke(this);
        }

        /// <summary>
        /// Raised after any of the range's values is edited.
        /// </summary>
        public event System.Action<RangeViewModel> Changed;

        /// <summary>
        /// The range the caller treats as the default (null when none was given).
        /// </summary>
        public Range DefaultValue { get; }

        /// <summary>
        /// Forbids an open (infinite) right end; returns this view model.
        /// </summary>
        public RangeViewModel DisableRightInfinity()
        {
            IsRightInfinityPossible = false;
            return this;
        }

        public RangeViewModel(Range model, object parent) : this(model, null, parent)
        {
        }

        public double Left
        {
            get { return left; }
            set
            {
                left = value;
                RaisePropertyChanged(nameof(Left));
            }
        }

        public double Right
        {
            get { return right; }
            set
            {
                right = value;
                RaisePropertyChanged(nameof(Right));
            }
        }

        /// <summary>
        /// Whether the left end may be left open (infinite); true unless set otherwise.
        /// </summary>
        public bool IsLeftInfinityPossible
        {
            get { return isLeftInfinityPossible; }
            set
            {
                isLeftInfinityPossible = value;
                RaisePropertyChanged(nameof(IsLeftInfinityPossible));
            }
        }

        /// <summary>
        /// Whether the right end may be left open (infinite); true unless set otherwise.
        /// </summary>
        public bool IsRightInfinityPossible
        {
            get { return isRightInfinityPossible; }
            set
            {
                isRightInfinityPossible = value;
                RaisePropertyChanged(nameof(IsRightInfinityPossible));
            }
        }

        public override void SetModel(Range model)
        {
            Left = model.Left;
            Right = model.Right;
        }

        /// <summary>
        /// Returns a new range with the edited ends; the model given is not changed.
        /// </summary>
        public override Range GetModel(Range model)
        {
            return new Range(Left, Right);
        }

        /// <summary>
        /// A range view model equals a Range with the same ends.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Range range ? range.Equals(new Range(Left, Right)) : base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}

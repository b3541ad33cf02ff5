/*
 * Holds a closed numeric interval of doubles, where either bound may be infinite. It is
 * serializable both by the runtime and by protobuf (members 1 and 2). Containment, overlap and
 * equality checks all widen the bounds by small tolerances. Ranges can be parsed from bracketed
 * comma text, compared with such text, and formatted for display. Multiple and Divide change the
 * instance in place, so shared instances change for every holder.
 */
#region

using System;
using System.Globalization;
using Common;
using ProtoBuf;

#endregion

namespace ZenreVex.Common
{
    [Serializable]
    [ProtoContract]
    public partial class Range : IEquatable<Range>, IEquatable<string>
    {
        private double _left;
        private double _right;

        /// <summary>
        /// These static fields are single shared mutable objects. The ZeroToInf and ZeroTo100
        /// properties below build a fresh Range on every call, which keeps callers that mutate the
        /// result from affecting each other.
        /// </summary>
        public static Range ZeroToInfInstance = new Range(0, double.PositiveInfinity);
        public static Range ZeroTo100Instance = new Range(0, 100);

        [ProtoMember(1, IsRequired = true)]
        public double Left
        {
            get { return _left; }
            set { _left = value; }
        }

        [ProtoMember(2, IsRequired = true)]
        public double Right
        {
            get { return _right; }
            set { _right = value; }
        }

        public Range()
        {
        }

        public static Range FromPoint(double value)
        {
            return new Range(value, value);
        }

        public Range(double left, double right)
        {
            _left = left;
            _right = right;
        }

        public Range(double left) : this(left, double.PositiveInfinity)
        {
        }

        /// <summary>
        /// The width is infinite for any range with an infinite bound, for example [0, ∞].
        /// </summary>
        public double Width
        {
            get { return Right - Left; }
        }

        public static Range ZeroToInf
        {
            get { return new Range(0, double.PositiveInfinity); }
        }

        public static Range InfToInf
        {
            get { return new Range(double.NegativeInfinity, double.PositiveInfinity); }
        }

        public static Range ZeroTo100
        {
            get { return new Range(0, 100); }
        }

        /// <summary>
        /// Both bounds are inclusive and widened by the tolerance. For example, [0, 1] contains
        /// 1.000005 with the default tolerance of 1e-05.
        /// </summary>
        public bool Contains(double x, double tolerance = 1e-05)
        {
            return Left - tolerance <= x && x <= Right + tolerance;
        }

        public bool Contains(Range range, double tolerance = 1e-05)
        {
            return Contains(range.Left, tolerance) && Contains(range.Right, tolerance);
        }

        public bool Intersect(Range other, double tolerance = 1e-05)
        {
            return IntervalExtensions.IsRangesIntersect(Left, Right, other.Left, other.Right, tolerance);
        }

        public bool IsZeroToInf
        {
            get { return Math.Abs(Left) < 1e-05 && double.IsPositiveInfinity(Right); }
        }

        public bool IsFrom2To10
        {
            get { return global::Common.DoubleExtensions.IsAlmostEqual(Left, 2, 1e-06) && global::Common.DoubleExtensions.IsAlmostEqual(Right, 10, 1e-06); }
        }

        public bool IsFrom0To100
        {
            get { return global::Common.DoubleExtensions.IsAlmostEqual(Left, 0, 1e-06) && global::Common.DoubleExtensions.IsAlmostEqual(Right, 100, 1e-06); }
        }

        public bool IsInfToInf
        {
            get { return double.IsNegativeInfinity(Left) && double.IsPositiveInfinity(Right); }
        }

        public bool IsAlmostPoint
        {
            get { return global::Common.DoubleExtensions.IsAlmostEqual(Left, Right, 1e-06); }
        }

        /// <summary>
        /// Returns true when this range, widened by the tolerance on both sides, fully encloses the
        /// other range. For example, [0, 10] overlaps [0.000005, 10].
        /// </summary>
        public bool Overlaps(Range other, double tolarance = 1e-05)
        {
            double left = Left - tolarance;
            double right = Right + tolarance;
            return left <= other.Left && right >= other.Right;
        }

        /// <summary>
        /// Returns 0 inside the range (with tolerance). Otherwise it returns the distance to the
        /// nearer bound. For example, [2, 10] and value 12 give min(10, 2) = 2.
        /// </summary>
        public double AbsDistanceTo(double value)
        {
            if (Contains(value, 1e-05))
            {
                return 0;
            }
            return Math.Min(Math.Abs(Left - value), Math.Abs(Right - value));
        }

        /// <summary>
        /// Unlike Overlaps, the default tolerance here is 0, so the other range must enclose this
        /// one exactly.
        /// </summary>
        public bool IsOverlappedBy(Range other, double tolerance = 0)
        {
            return other.Overlaps(this, tolerance);
        }

        public bool Equals(double left, double right)
        {
            return global::Common.DoubleExtensions.IsAlmostEqual(Left, left, 1e-06) && global::Common.DoubleExtensions.IsAlmostEqual(Right, right, 1e-06);
        }

        /// <summary>
        /// Infinite bounds are checked separately because ∞ − ∞ is NaN, and a comparison with NaN
        /// is always false. So [-∞, ∞] equals itself only through the explicit infinity branches.
        /// Finite bounds match within 0.0001.
        /// </summary>
        public bool Equals(Range other)
        {
            if (Math.Abs(other.Left - Left) < 0.0001 || (double.IsNegativeInfinity(other.Left) && double.IsNegativeInfinity(Left)))
            {
                if (Math.Abs(other.Right - Right) < 0.0001)
                {
                    return true;
                }
                if (double.IsPositiveInfinity(other.Right) && double.IsPositiveInfinity(Right))
                {
                    return true;
                }
            }
            return false;
        }

        public override bool Equals(object obj)
        {
            return obj is Range && Equals(obj as Range);
        }

        /// <summary>
        /// The instance is changed in place and returned so that calls can be chained. Each product
        /// goes through Rounded with 8 digits.
        /// </summary>
        public Range Multiple(double k)
        {
            Left = global::Common.DoubleExtensions.Rounded(Left * k, 8);
            Right = global::Common.DoubleExtensions.Rounded(Right * k, 8);
            return this;
        }

        /// <summary>
        /// Divides by multiplying by the reciprocal. For example, Divide(4) on [2, 10] multiplies
        /// by 0.25 and leaves this same instance as [0.5, 2.5].
        /// </summary>
        public Range Divide(double k)
        {
            return Multiple(1/k);
        }

        public Range Clone()
        {
            return new Range {Left = Left, Right = Right};
        }

        public string GetDescription(string valueName, int pointNumbers = 2)
        {
            // A range with an upper bound of +∞ is written as a one-sided inequality with the
            // rounded left bound, for example "x ≥ 2".
            if (double.IsPositiveInfinity(Right))
            {
                return $"{valueName} ≥ {(global::Common.DoubleExtensions.Rounded(Left, pointNumbers))}";
            }
            return $"{Left.ToStringOrInfinityChar(pointNumbers)} ≤ {valueName} ≤ {Right.ToStringOrInfinityChar(pointNumbers)}";
        }

        /// <summary>
        /// Text is split on commas, and parts 0 and 1 are parsed with the invariant culture, so the
        /// decimal point must be a dot, as in "[2.5, 10]". Any parts after the second are ignored.
        /// Fewer than two parts throws IndexOutOfRangeException.
        /// </summary>
        public static Range Parse(string rangeString)
        {
            rangeString = rangeString.Remove("[").Remove("]");
            return new Range(
                double.Parse(rangeString.Split(',')[0].Trim(), CultureInfo.InvariantCulture),
                double.Parse(rangeString.Split(',')[1].Trim(), CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Matches only four spellings: with or without square brackets, and with either no space
        /// or exactly one space after the comma. Any other spacing returns false.
        /// </summary>
        public bool Equals(string other)
        {
            if (other == $"{Left.ToInvariantString()},{Right.ToInvariantString()}")
            {
                return true;
            }
            if (other == $"[{Left.ToInvariantString()},{Right.ToInvariantString()}]")
            {
                return true;
            }
            if (other == $"{Left.ToInvariantString()}, {Right.ToInvariantString()}")
            {
                return true;
            }
            if (other == $"[{Left.ToInvariantString()}, {Right.ToInvariantString()}]")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses "; " as the separator and infinity symbols, for example "[0; ∞]". This is not the
        /// comma form that Parse reads.
        /// </summary>
        public override string ToString()
        {
            return
                $"[{(double.IsNegativeInfinity(Left) ? "-∞" : Left.ToString(CultureInfo.InvariantCulture))}; {(double.IsPositiveInfinity(Right) ? "∞" : Right.ToString(CultureInfo.InvariantCulture))}]";
        }

        public string ToStringRounded()
        {
            return
                $"[{(double.IsNegativeInfinity(Left) ? "-∞" : Left.RoundDeviation().ToString(CultureInfo.InvariantCulture))}; {(double.IsPositiveInfinity(Right) ? "∞" : Right.RoundDeviation().ToString(CultureInfo.InvariantCulture))}]";
        }
    }
}

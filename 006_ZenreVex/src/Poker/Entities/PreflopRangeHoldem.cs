/*
 * Holds a Hold'em preflop range as a set of cell numbers from 0 to 168 in the 169-cell grid. Only
 * the list of numbers is marked for protobuf serialization. A 169-entry bool array is derived from
 * that list on first use and cached, and AddHandNumber updates both together. Equality compares
 * the count of numbers and then the derived arrays, so the order of the list does not matter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Properties;
using ProtoBuf;

namespace ZenreVex.Poker.Entities
{
    [ProtoContract]
    public class PreflopRangeHoldem : IEquatable<PreflopRangeHoldem>
    {
        /// <summary>
        /// Lazy cache behind Range; it stays null until first read and is not rebuilt if
        /// PreflopHandNumbers is later replaced through its setter.
        /// </summary>
        private bool[] _range;

        public PreflopRangeHoldem()
        {
            this.PreflopHandNumbers = new List<byte>();
        }

        /// <summary>
        /// The range of the cells set in the 169-cell grid.
        /// </summary>
        public PreflopRangeHoldem(bool[] range)
        {
            // ToList runs the iterator at once, so a null or wrong-length array throws here rather
            // than later.
            this.PreflopHandNumbers = ToHandNumbers(range).ToList();
        }

        [ProtoMember(1)]
        public List<byte> PreflopHandNumbers { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        public bool[] Range
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._range ?? (this._range = ToBoolArray(this.PreflopHandNumbers));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { this._range = value; }
        }

        public bool IsEmpty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.PreflopHandNumbers.Count == 0; }
        }

        public bool IsFull
        {
            // This counts list entries, not distinct cells, so it relies on the list holding no
            // duplicates, which AddHandNumber guarantees.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.PreflopHandNumbers.Count == 169; }
        }

        public bool IsAllPairs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.PreflopHandNumbers.Count == 13 && PreflopRangeHelper.EnumeratePairCellNumbers().All(a => this.Range[a]); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool[] ToBoolArray(List<byte> preflopHandsIds)
        {
            bool[] range = new bool[169];

            if (preflopHandsIds != null)
            {
                foreach (byte b in preflopHandsIds)
                {
                    // Duplicate numbers are harmless here, but a value of 169 or more throws
                    // IndexOutOfRangeException.
                    range[b] = true;
                }
            }

            return range;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<byte> ToHandNumbers(bool[] range)
        {
            if (range == null)
            {
                throw new ArgumentNullException("range");
            }

            if (range.Length != 169)
            {
                throw new ArgumentException(string.Format("Preflop range should have length 169 but {0}", range.Length));
            }

            for (int i = 0; i < range.Length; i++)
            {
                if (range[i])
                {
                    yield return (byte)i;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddHandNumber(int handNumber)
        {
            // A negative number passes this check and fails instead on the array index below.
            if (handNumber >= 169)
            {
                throw new ArgumentException(string.Format("Invalid Holdem preflop range hand number {0}. Should be less than 169", handNumber));
            }

            // Reading Range first builds the cache from the list before the new number is added,
            // so the two updates below leave list and array in step. A cell that is already
            // present returns false and changes nothing.
            if (this.Range[handNumber])
            {
                return false;
            }
            else
            {
                this.PreflopHandNumbers.Add((byte)handNumber);
                this.Range[handNumber] = true;
                return true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ToRangeString()
        {
            if (this.IsFull)
            {
                return ZenreVex.Properties.Poker.AllHands;
            }

            // Cells are ordered by their negated number, turned into abbreviations such as "AQs"
            // and joined with ", ".
            return this.PreflopHandNumbers.SortBy(x => -x).AggregateToStr(x => DataView.PreflopDiagramHelper.ToPreflopCellAbbr(x), ", ");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(PreflopRangeHoldem other)
        {
            if (other == null)
            {
                return false;
            }
            // The count comparison is a cheap early exit before all 169 cells are compared.
            return this.PreflopHandNumbers.Count == other.PreflopHandNumbers.Count &&
                   PreflopRangeHelper.AreRangesEqual(this.Range, other.Range);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            return this.Equals(obj as PreflopRangeHoldem);
        }
    }
}

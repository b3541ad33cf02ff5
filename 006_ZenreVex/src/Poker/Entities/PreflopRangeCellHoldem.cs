using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Properties;
using ZenreVex.DataView;
using ProtoBuf;

namespace ZenreVex.Poker.Entities
{
    public partial class PreflopRangeCellHoldem
    {
        /// <summary>
        /// Index of the cell in the 169-cell starting-hand grid, which is also its range hand
        /// number.
        /// </summary>
        private readonly byte _cellNmb;

        public byte CellNmb
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return this._cellNmb; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PreflopRangeCellHoldem(int cellNmb)
            : this((byte)cellNmb)
        {
        }

        #region Property IsPair
        private readonly bool _isPair;
        /// <summary>
        /// Gets flag indicating whether both cards in cell are paired (i.e. same rank).
        /// </summary>
        public bool IsPair
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return this._isPair; }
        }
        #endregion

        #region Property Row
        private readonly int _row;
        /// <summary>
        /// Gets the row #.
        /// </summary>
        public int Row
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return this._row; }
        }
        #endregion

        #region Property Column
        private readonly int _column;
        /// <summary>
        /// Gets the column #.
        /// </summary>
        public int Column
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return this._column; }
        }
        #endregion

        #region Property IsSuit
        private readonly bool _isSuit;
        /// <summary>
        /// Gets flag indicating whether both cards in cell have same suit (i.e. suited).
        /// </summary>
        public bool IsSuit
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return this._isSuit; }
        }
        #endregion

        #region Property IsOffsuit
        private readonly bool _isOffsuit;
        /// <summary>
        /// Gets flag indicating whether both cards in cell have different suits (i.e. offsuited).
        /// </summary>
        public bool IsOffsuit
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return this._isOffsuit; }
        }
        #endregion

        #region Property Weight
        private readonly int _weight;
        /// <summary>
        /// Gets the weight.
        /// </summary>
        public int Weight
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return this._weight; }
        }
        #endregion

        #region Property PossibleHands
        private readonly List<string> _possibleHands;
        /// <summary>
        /// Gets the list of possible hands for this cell.
        /// </summary>
        public List<string> PossibleHands
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return this._possibleHands; }
        }
        #endregion

        /// <summary>
        /// Gets the text-abbreviation for this cell, such as "AQs" which means "Ace-Queen suited".
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The abbreviation is derived from the cell number alone, not from the stored flags.
            return PreflopDiagramHelper.ToPreflopCellAbbr(this.CellNmb);
        }
    }
}

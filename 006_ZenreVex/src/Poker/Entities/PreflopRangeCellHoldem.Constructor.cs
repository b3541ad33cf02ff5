/*
 * Builds one Hold'em preflop range cell from its number: its grid row and column, whether it is a
 * pair, suited or offsuit, its weight, and every concrete two-card combination it covers.
 */
using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataView;

namespace ZenreVex.Poker.Entities
{
    public partial class PreflopRangeCellHoldem
    {
        /// <summary>
        /// The cell of the 13x13 grid: pairs on the diagonal, suited above it, offsuit below it.
        /// </summary>
        public PreflopRangeCellHoldem(byte cellNmb)
        {
            _cellNmb = cellNmb;
            _row = PreflopDiagramHelper.GetRow(cellNmb);
            _column = PreflopDiagramHelper.GetColumn(cellNmb);
            _isPair = _row == _column;
            _isSuit = _row < _column;
            _isOffsuit = _row > _column;
            _weight = PreflopDiagramHelper.GetCellWeight(cellNmb);

            var abbr = PreflopDiagramHelper.ToPreflopCellAbbr(cellNmb);
            var suits = PreflopDiagramHelper.Suits;
            _possibleHands = new List<string>();
            // The suit-index rule picks the combinations. With four suits, a pair keeps i < j for
            // 6 combos, a suited cell keeps i == j for 4, and an offsuit cell keeps i != j for 12.
            // Each combo is rank, suit, rank, suit.
            for (int i = 0; i < suits.Count; i++)
                for (int j = 0; j < suits.Count; j++)
                    if (_isPair ? i < j : _isSuit ? i == j : i != j)
                        _possibleHands.Add($"{abbr[0]}{suits[i]}{abbr[1]}{suits[j]}");
        }
    }
}

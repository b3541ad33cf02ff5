using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Common;

namespace ZenreVex.DataView.Services;

/// <summary>
/// Writes a range as SimplePostflop reads it: the hands one by one, comma-separated, each followed
/// by ":weight" when the range holds only that share (0..1) of it, e.g. "AsKs,AcKc:0.5".
/// </summary>
public class SimplePostflopSolverExporter : ISolverExporter {
    public StringBuilder Export(IEnumerable<WeightedPreflopCell> cells) {
        var hands = cells.SelectMany(cell => cell.Cell.PossibleHands.Select(hand =>
            cell.Weight >= 1 ? hand : hand + ":" + cell.Weight.Rounded(3).ToString(CultureInfo.InvariantCulture)));

        return new StringBuilder(string.Join(",", hands));
    }
}

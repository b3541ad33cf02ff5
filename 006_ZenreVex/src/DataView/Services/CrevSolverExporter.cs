/*
 * Turns weighted preflop cells into one line of text. Cells are grouped by their weight as a whole
 * percentage, and each group becomes a tag pair listing the hands of its cells, with groups
 * separated by commas.
 */
using System.Collections.Generic;
using System.Text;
using Common;

namespace ZenreVex.DataView.Services;

public class CrevSolverExporter : ISolverExporter {
    public int GetWeight(WeightedPreflopCell cell) {
        // The weight is scaled to a percentage and rounded to no decimals, so a weight of 0.25
        // gives 25.
        return (int)(cell.Weight * 100).Rounded(0);
    }

    public StringBuilder Export(IEnumerable<WeightedPreflopCell> cells) {

        var dict = new Dictionary<int, List<WeightedPreflopCell>>();

        foreach (var cell in cells) {
            dict.AddOrAddToList(GetWeight(cell), cell);
        }

        var sb = new StringBuilder();
        foreach (var kvp in dict) {
            if (sb.Length > 0) {
                sb.Append(", ");
            }
            // A group at 50 whose cells hold hands h1 and h2 yields [50]h1, h2[/50]. Groups appear
            // in the order the dictionary enumerates them.
            sb.Append($"[{kvp.Key}]{kvp.Value.AggregateToStr(x => x.Cell.PossibleHands.AggregateToStr(", "), ", ")}[/{kvp.Key}]");
        }

        return sb;
    }
}

using System.Collections.Generic;
using System.Text;

namespace ZenreVex.DataView.Services;

/// <summary>
/// Writes weighted preflop range cells in the text format of a solver.
/// </summary>
public interface ISolverExporter {
    StringBuilder Export(IEnumerable<WeightedPreflopCell> cells);
}

using System.Collections.Generic;

namespace ZenreVex.DataView.Services;

/// <summary>
/// Holds two independent group lists, one for CardrunnersEV and one for other formats.
/// </summary>
public class ExportPreflopRangeDialogState {
    public List<Common.Range> WeightGroups;
    public List<Common.Range> CrevWeightGroups;
    public ExportPreflopRangeFormats Format;
}

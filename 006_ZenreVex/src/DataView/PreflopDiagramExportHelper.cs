// STAND-IN: for the export of a preflop diagram's cells as range text (the "Copy ..." items of the
// diagram's context menu, in the CardrunnersEV and SimplePostflop formats). The tree holds no
// description of how cells are weighted and written in these formats, so nothing is exported:
// ExportNumbers gives empty text and the other two give null (the menu then leaves the clipboard
// as it is).
using System.Collections.Generic;
using System.Text;
using ZenreVex.DataView.Services;

namespace ZenreVex.DataView
{
    public static class PreflopDiagramExportHelper
    {
        public static StringBuilder ExportNumbers(List<PreflopDiagramCellRenderData> cells)
        {
            return new StringBuilder();
        }

        public static StringBuilder ExportOneCellOneWeight(List<PreflopDiagramCellRenderData> cells, ExportPreflopRangeFormats format)
        {
            return null;
        }

        public static StringBuilder ExportOneColorOneWeight(List<PreflopDiagramCellRenderData> cells, bool isRaise, ExportPreflopRangeFormats format)
        {
            return null;
        }
    }
}

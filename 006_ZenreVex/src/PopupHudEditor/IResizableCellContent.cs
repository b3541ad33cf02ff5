/*
 * Cell content exposes its parent stats cell plus resizing and highlighting rectangles.
 */
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
	public interface IResizableCellContent
	{
		RectViewModel ResizingContainerBounds { get; set; }

		StatsTableCellViewModel ParentCell { get; set; }

		RectViewModel HighlightingRectBounds { get; set; }

		void SetParentCell(StatsTableCellViewModel vell);
	}
}

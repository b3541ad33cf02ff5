/*
 * Carries a dragged postflop diagram and the number of columns and rows it spans, with protobuf
 * member numbers 1 to 5, and tracks the table cell it is over. As the drag moves, OnDragOver
 * copies that cell's column and row into DropColumn and DropRow.
 */
using System;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ProtoBuf;

namespace ZenreVex.PopupHudEditor
{
	[Serializable]
	[ProtoContract]
	public class PostflopDiagramDragInfo : IDependsOnDropTarget
	{
		[ProtoMember(1)]
		public PostflopDiagramCellContent Diagram;

		[ProtoMember(2)]
		public int Columns;

		[ProtoMember(3)]
		public int Rows;

		[ProtoMember(4)]
		public int DropColumn;

		[ProtoMember(5)]
		public int DropRow;

		public override string ToString()
		{
			return $"Into [{DropColumn},{DropRow}] Width={Columns} Height={Rows}";
		}

		public void OnDragOver(FrameworkElement dropTarget)
		{
			// The target itself is used when it is bound to a cell view model; otherwise the
			// nearest ancestor with one is used.
			FrameworkElement element = dropTarget.DataContext is StatsTableCellViewModel ? dropTarget : dropTarget.FindParentWithDataContext<StatsTableCellViewModel>();

			// When no cell view model is found, the last recorded drop position is kept.
			if (element != null)
			{
				StatsTableCellViewModel cell = element.DataContext.Cast<StatsTableCellViewModel>();
				DropRow = cell.Row;
				DropColumn = cell.Column;
			}
		}
	}
}

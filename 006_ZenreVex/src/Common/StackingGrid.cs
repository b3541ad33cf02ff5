/*
 * A Grid that ignores row and column sizes and stacks its children instead. Within a row, every
 * child of every cell is placed left to right at its desired width, and rows follow one another
 * downward. MeasureOverride sorts children into cells by Grid.Row and Grid.Column and stores them
 * in the cells field, which ArrangeOverride reads, so measure must run before arrange. Children
 * are measured with unlimited space, so the incoming constraint never limits them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Common;
using JalriVo.Common;

namespace ZenreVex.Common
{
	public class StackingGrid : Grid
	{
		/// <summary>
		/// Lists of children indexed by row, then column; a null entry is an empty cell.
		/// </summary>
		private List<UIElement>[][] cells;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Size MeasureOverride( Size constraint )
		{
			Size size = new Size();

			// With no definitions the grid still has one row and one column, so every child lands
			// in cell 0,0.
			int rowCount = Math.Max( 1, RowDefinitions.Count );
			int columnCount = Math.Max( 1, ColumnDefinitions.Count );
			cells = new List<UIElement>[rowCount][];
			for ( int row = 0; row < rowCount; row++ )
				cells[ row ] = new List<UIElement>[ columnCount ];

			Size availableSize = new Size( double.PositiveInfinity, double.PositiveInfinity );
			foreach ( UIElement item in Children )
			{
				item.Measure( availableSize );

				int row = GetRow( item );
				int column = GetColumn( item );

				// Indices past the last definition are clamped, e.g. Row 5 in a 3-row grid goes to
				// row 2.
				if ( row >= rowCount )
				{
					row = rowCount - 1;
				}

				if ( column >= columnCount )
				{
					column = columnCount - 1;
				}

				List<UIElement> cellData = cells[ row ][ column ];

				if ( cellData == null )
				{
					cells[ row ][ column ] = new List<UIElement> { item };
				}
				else
				{
					cellData.Add( item );
				}
			}

			for ( int row = 0; row < rowCount; row++ )
			{
				var width = new Size();
				for ( int column = 0; column < columnCount; column++ )
				{
					var innerCell = cells[ row ][ column ];
					if ( innerCell == null )
					{
						continue;
					}

					// Several children in one cell add all their widths, e.g. widths 30 and
					// 50 add 80.
					width.Width += innerCell.Sum( x => x.DesiredSize.Width );
					width.Height = Math.Max( width.Height, innerCell.MaxOrDefault( x => x.DesiredSize.Height ) );
				}

				size.Width = Math.Max( size.Width, width.Width );
				// The desired width is that of the widest row, and the desired height is the sum
				// of each row's tallest child.
				size.Height += width.Height;
			}

			return size;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		protected override Size ArrangeOverride( Size arrangeSize )
		{
			double y = 0;
			double maxWidth = 0;
			for ( int row = 0; row < cells.Length; row++ )
			{
				IEnumerable<UIElement> elements = cells[ row ].NotNull().SelectMany( x => x ).NotNull();

				var rowSizeRectangle = new Size( 0, elements.MaxOrDefault( x => x.DesiredSize.Height ) );
				// A row with no children, or only zero-height ones, is skipped and takes no
				// vertical space.
				if ( rowSizeRectangle.Height <= 0 )
				{
					continue;
				}

				foreach ( var element in elements )
				{
					// Each child gets the full row height and starts where the previous one ended,
					// e.g. widths 30 and 50 are placed at x 0 and x 30.
					element.Arrange( new Rect( rowSizeRectangle.Width, y, element.DesiredSize.Width, rowSizeRectangle.Height ) );
					rowSizeRectangle.Width += element.DesiredSize.Width;
				}

				y += rowSizeRectangle.Height;
				maxWidth = Math.Max( maxWidth, rowSizeRectangle.Width );
			}

			return new Size( maxWidth, y );
		}
	}
}

/*
 * Guesses whether a stats table is a preflop chart by scanning, from each text cell, the range
 * GetCellsRange returns with arguments 5 and 5.
 */
namespace ZenreVex.Model
{
	public class PreflopChartsDetectionHelper
	{
		public static bool DetectPreflopChart(StatsTable statsTable)
		{
			foreach (var cell in statsTable.Cells)
			{
				if (cell.Content is TextCellContent)
				{
					int count = 0;
					int length = 0;
					var range = statsTable.GetCellsRange(cell.Column, cell.Row, 5, 5);
					foreach (var cellInRange in range)
					{
						// Scanning stops at the first ignored cell, or after the first blank text
						// cell, which is still counted.
						if (cellInRange.DisplayOptions != null && cellInRange.DisplayOptions.IsIgnored)
							break;						
						
						count++;
						length += cellInRange.TextContent?.Text?.Length ?? 0;
						if(string.IsNullOrWhiteSpace((cellInRange.Content as TextCellContent)?.Text))
							break;
					}
					// Returns on the first range counting 30 or more cells or over 300 characters
					// of text.
					if (count >= 30 || length > 300)
						return true;
				}
			}
			return false;
		}
	}
}

/*
 * Turns Range row titles into big-blind labels; CanConvert accepts only Range titles.
 */
using ZenreVex.Common;


namespace ZenreVex.DataView
{
	public class StacksizeReportRowTitleConverter : IReportRowTitleConverter
	{
		#region Public Methods

		public string Convert(object rowTitle)
		{
			var range = (Range)rowTitle;
			// For example, 20 to 40 gives "20-40 bb" and an open-ended 20 gives "20+ bb".
			return $"{range.Left}{(double.IsPositiveInfinity(range.Right) ? "+" : "-" + range.Right)} bb";
		}


		public bool CanConvert(object rowTitle)
		{
			return rowTitle is Range;
		}
		#endregion
	}
}

using System.Collections.Generic;
using System.Linq;
using ZenreVex.Model;

namespace ZenreVex
{
	/// <summary>
	/// A hand strength card as text: Exression names each cell by its key in Cells, joined by
	/// the operators the expression helper evaluates.
	/// </summary>
	public class HandStrengthProxy
	{
		public string Exression;
		public Dictionary<string, HandStrengthCardCell> Cells = new Dictionary<string, HandStrengthCardCell>();

		/// <summary>
		/// The expression is one cell's key and nothing else.
		/// </summary>
		public bool IsSingleCellExpression => Cells.Count == 1 && Exression == Cells.Keys.First();
	}
}

using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenreVex.Common;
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

		/// <summary>
		/// The card's items in reading order: "||" between two items when no operator stands
		/// between them (Or is the card's default), "&&" for And, a "!" written onto the item that
		/// a Not follows (the 2.0 operators: None is Or, CardCell Not, NotCardCell Or Not) and each
		/// nested card in brackets. Cell keys ("x0x", "x1x", ...) never occur in one another nor in
		/// True or False, which Compare puts in their place.
		/// </summary>
		public static HandStrengthProxy FromCard(HandStrengthCard card)
		{
			var proxy = new HandStrengthProxy();
			proxy.Exression = proxy.Expression(card);
			return proxy;
		}

		private string Expression(HandStrengthCard card)
		{
			var text = new StringBuilder();
			string join = " || ";
			bool negate = false;
			foreach (ProtoObject item in card.Items)
			{
				if (item is HandStrengthCardOperator op)
				{
					HandStrengthOperators o = op.Operator;
					if (o == HandStrengthOperators.And || o == HandStrengthOperators.AndNot)
						join = " && ";
					negate |= o == HandStrengthOperators.Not || o == HandStrengthOperators.CardCell || o == HandStrengthOperators.AndNot
						|| o == HandStrengthOperators.OrNot || o == HandStrengthOperators.NotCardCell;
					continue;
				}

				string term;
				if (item is HandStrengthCardCell cell)
				{
					term = "x" + Cells.Count + "x";
					Cells.Add(term, cell);
				}
				else
				{
					term = "(" + Expression((HandStrengthCard)item) + ")";
				}

				if (text.Length > 0)
					text.Append(join);
				text.Append(negate ? "!" : null).Append(term);
				join = " || ";
				negate = false;
			}

			return text.ToString();
		}
	}
}

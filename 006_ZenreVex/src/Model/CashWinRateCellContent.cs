/*
 * A serializable text cell whose IsDefault always returns false.
 */
using System.Windows.Controls;
using System.Windows;

namespace ZenreVex.Model
{
	[ProtoBuf.ProtoContract()]
	public class CashWinRateCellContent : TextCellContent
	{
		public override bool IsDefault()
		{
			return false;
		}
	}
}

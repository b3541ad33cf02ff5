/*
 * A statistic as display text, an optional number (null when absent), and raw case and opportunity
 * counts.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;

namespace ZenreVex.DataModel
{
	public class StatValue
	{
		public string ValueString;
		public double? Value;

		public int Cases;
		public int Opps;
	}
}

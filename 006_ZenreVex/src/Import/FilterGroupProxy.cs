using ZenreVex.Model;

namespace ZenreVex.Import
{
	/// <summary>
	/// A filter group with its short id and the check proxy of the group's filter.
	/// </summary>
	public class FilterGroupProxy
	{
		public FilterGroup FilterGroup;
		public ushort ShortId;
		public FilterCheckProxy FilterCheckProxy;
	}
}

using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// The edit and clone commands of a cell's content; content that has no such command ignores
	/// them.
	/// </summary>
	public static class CellContentCommandExtensions
	{
		public static void Edit(this ViewModelBase content)
		{
			(content as IHasEditExecute)?.EditExecute();
		}

		public static object Clone(this ViewModelBase content)
		{
			return (content as IHasCloneExecute)?.CloneExecute();
		}

		public static object CloneAndReplace(this ViewModelBase content)
		{
			return (content as IHasCloneAndReplaceExecute)?.CloneAndReplaceExecute();
		}
	}
}

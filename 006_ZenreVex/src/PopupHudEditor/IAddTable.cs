/*
 * Lets a caller ask for a table with given column and row counts.
 */
namespace ZenreVex.PopupHudEditor
{
	public interface IAddTable
	{
		void AddTable(int columns, int rows);
	}
}

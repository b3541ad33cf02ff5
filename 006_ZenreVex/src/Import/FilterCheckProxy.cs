namespace ZenreVex.Model
{
	/// <summary>
	/// A filter as hands are checked against it during import and on the HUD.
	/// </summary>
	public class FilterCheckProxy
	{
		public Filter BaseFilter;
	}
}

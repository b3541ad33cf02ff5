namespace ZenreVex.Import
{
	/// <summary>
	/// Registered by the import module; nothing in this tree asks it for data yet.
	/// </summary>
	public class HandsCounterDataProvider
	{
	}
}

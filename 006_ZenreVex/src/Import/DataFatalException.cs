using System;

namespace ZenreVex.Import
{
	/// <summary>
	/// An error in the stored data that ends a whole import, not only the current hand.
	/// </summary>
	public class DataFatalException : Exception
	{
	}
}

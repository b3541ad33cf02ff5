/*
 * Module class whose Initialize method returns without doing any work.
 */
using System.Windows;
using Common;
using ZenreVex.DataView;
using ZenreVex.Import;

namespace ZenreVex.DataModel
{
	public class DataModelModule
	{
		public void Initialize()
		{
		}
	}
}

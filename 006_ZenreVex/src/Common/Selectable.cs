/*
 * Declares an empty class with no fields, methods or declared base.
 */
using System.Windows.Threading;
using Common;
using System.Windows;

namespace ZenreVex.Common
{
	public class Selectable
	{
	}
}

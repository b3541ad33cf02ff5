/*
 * Wraps a reflection-based deep comparison from the Compare-NET-Objects library and gives variadic
 * shortcuts over LINQ's Max and Min.
 */
using KellermanSoftware.CompareNetObjects;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    public static class ComparisonHelper
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool EqualsByReflection<T>(this T obj1, T obj2)
		{
			// Static fields and properties are excluded, so only instance state decides equality;
			// a new CompareLogic is built on every call.
			return new CompareLogic(new ComparisonConfig { CompareStaticProperties = false, CompareStaticFields = false }).Compare(obj1, obj2).AreEqual;
		}

		public static double Max(params double[] values)
		{
			// Called with no values, this throws InvalidOperationException, as LINQ does for an
			// empty sequence.
			return values.Max();
		}

		public static double Min(params double[] values)
		{
			return values.Min();
		}
	}
}

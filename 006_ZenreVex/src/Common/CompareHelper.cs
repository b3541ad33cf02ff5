using KellermanSoftware.CompareNetObjects;

namespace ZenreVex.Common
{
    /// <summary>
    /// Compares two objects member by member and returns what differs. Static members are not
    /// compared: a static property that makes a new object (Range.ZeroToInf) would be followed
    /// without end.
    /// </summary>
    public static class CompareHelper
    {
        public static ComparisonResult Compare<T>(T expected, T actual)
        {
            return new CompareLogic(new ComparisonConfig { MaxDifferences = int.MaxValue, CompareStaticFields = false, CompareStaticProperties = false }).Compare(expected, actual);
        }
    }
}

using KellermanSoftware.CompareNetObjects;

namespace ZenreVex.Common
{
    /// <summary>
    /// Compares two objects member by member and returns what differs.
    /// </summary>
    public static class CompareHelper
    {
        public static ComparisonResult Compare<T>(T expected, T actual)
        {
            return new CompareLogic(new ComparisonConfig { MaxDifferences = int.MaxValue }).Compare(expected, actual);
        }
    }
}

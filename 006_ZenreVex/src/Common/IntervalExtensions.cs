namespace ZenreVex.Common
{
    public static class IntervalExtensions
    {
        /// <summary>
        /// True when the closed intervals [left1, right1] and [left2, right2] share a point; each
        /// bound is widened by tolerance, as in Range.Contains.
        /// </summary>
        public static bool IsRangesIntersect(double left1, double right1, double left2, double right2, double tolerance)
        {
            return left1 - tolerance <= right2 && left2 - tolerance <= right1;
        }
    }
}

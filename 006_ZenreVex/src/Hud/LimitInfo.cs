namespace ZenreVex.Hud
{
    /// <summary>
    /// Limit kind and price of a table; prices are in cents.
    /// </summary>
    public class LimitInfo
    {
        public bool IsTourney;

        public bool IsLimitCash;

        public bool IsNoLimitCash;

        public int BuyInInCents;

        public int BbInCents;
    }
}

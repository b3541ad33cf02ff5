namespace ZenreVex.Database
{
    /// <summary>
    /// The source of players' statistics data; the database module registers the PSD cache as it.
    /// </summary>
    public interface IPlayerStatisticsDataProvider
    {
    }
}

namespace ZenreVex.Common
{
    /// <summary>
    /// Content that shows the statistic of one filter.
    /// </summary>
    public interface IFilterContainer
    {
        int FilterId { get; set; }
    }
}

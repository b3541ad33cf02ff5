namespace ZenreVex.Common.SearchDialog
{
    /// <summary>
    /// An item the search box can find by its text; the search marks whether it hits and how well.
    /// </summary>
    public interface ISearchableItem
    {
        string SearchableText { get; }

        bool HitsSearchCriteria { get; set; }

        int SearchPriority { get; set; }
    }
}

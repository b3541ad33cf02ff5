namespace ZenreVex.Common.SearchDialog
{
    /// <summary>
    /// Rates how well a text hits the searched text: lower is better, int.MaxValue is no hit.
    /// </summary>
    public interface ISearchHitPolicy
    {
        int GetHitSearchedTextPriority(string text, string searchedText);
    }
}

namespace ZenreVex.Model.Interfaces
{
    /// <summary>
    /// Marks content that is shown on the hero's seat in the replayer.
    /// </summary>
    public interface IShouldBeShownOnHeroInReplayer
    {
    }
}

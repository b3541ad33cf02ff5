namespace ZenreVex.Model.Interfaces
{
    /// <summary>
    /// Marks content that is still shown where the room prohibits statistics.
    /// </summary>
    public interface IShoudBeShownIfStatisticsProhibited
    {
    }
}

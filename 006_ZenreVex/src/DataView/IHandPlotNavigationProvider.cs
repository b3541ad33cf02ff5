namespace ZenreVex.DataView
{
    /// <summary>
    /// The hands the hand details window opened from a list can move through.
    /// </summary>
    public interface IHandPlotNavigationProvider
    {
    }
}

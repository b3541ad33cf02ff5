namespace ZenreVex.Common
{
    /// <summary>
    /// Told when a player's name is clicked in the hand plot.
    /// </summary>
    public interface IHandPlotViewStateObserver
    {
        void OnPlayerHighlighted(string nickname);
    }
}

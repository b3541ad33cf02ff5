namespace ZenreVex.DataView
{
    /// <summary>
    /// Told by TournamentInfoFilterViewModel when the tournament part of a report filter changes.
    /// </summary>
    public interface ITournamentFilterChangedObserver
    {
        void OnTournamentFilterChanged(TournamentInfoFilter filter);
    }
}

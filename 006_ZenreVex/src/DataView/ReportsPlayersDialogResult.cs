namespace ZenreVex.DataView
{
    /// <summary>
    /// The players chosen in the reports player dialog (ReportsPlayerDialogViewModel); nothing reads
    /// it yet.
    /// </summary>
    public class ReportsPlayersDialogResult
    {
    }
}

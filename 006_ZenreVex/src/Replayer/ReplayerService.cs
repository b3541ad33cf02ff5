namespace ZenreVex.Replayer
{
    /// <summary>
    /// Opens the replayer on a hand.
    /// </summary>
    public static class ReplayerService
    {
        public static void ShowReplayer(ReplayerViewProps props)
        {
            ReplayerWindow.Create(props).Show();
        }
    }
}

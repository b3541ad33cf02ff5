namespace ZenreVex.Hud
{
    /// <summary>
    /// Where the hand a HUD is built for comes from: a running table's dynamic messages, a hand
    /// history auto-imported while playing, or the replayer.
    /// </summary>
    public enum HandSources
    {
        Dynamic,
        AutoImport,
        Replayer
    }
}

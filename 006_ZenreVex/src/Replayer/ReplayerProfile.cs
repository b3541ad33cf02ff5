namespace ZenreVex.Replayer
{
    /// <summary>
    /// A replayer look (table, cards and chips), named by its folder under the replayer profiles
    /// folder, e.g. "\Nova [PS]".
    /// </summary>
    public class ReplayerProfile
    {
        public string RootDir { get; set; }
    }
}

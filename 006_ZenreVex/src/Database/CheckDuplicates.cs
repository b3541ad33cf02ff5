namespace ZenreVex.Database
{
    /// <summary>
    /// Registered at start-up by DatabaseModule; no part of the program asks it for anything yet,
    /// so it has no members.
    /// </summary>
    public class CheckDuplicates
    {
    }
}

namespace ZenreVex.Hud
{
    /// <summary>
    /// Tells whether a table window title read from a room is complete enough to use.
    /// </summary>
    public interface IVerifyTableTitle
    {
        bool Verify(string tableTitle);
    }
}

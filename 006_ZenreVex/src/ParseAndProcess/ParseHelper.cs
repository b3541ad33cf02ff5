namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Hand holds a static field of this type; nothing reads it yet.
    /// </summary>
    public class ParseHelper
    {
    }
}

namespace ZenreVex.Common
{
    /// <summary>
    /// Which edges of a cell or table get a border. Outer comes first: it is the default that
    /// BorderOptions.IsDefault checks for.
    /// </summary>
    public enum BorderTypes
    {
        Outer,
        All,
        Inner,
        LeftOnly,
        TopOnly,
        RightOnly,
        BottomOnly,
        NoBoder
    }
}

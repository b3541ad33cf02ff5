namespace ZenreVex.Common
{
    /// <summary>
    /// Which edges of a cell or table a border draws. Saved by number in the settings (BorderOptions),
    /// so the values must not change; Outer, the default, is 0.
    /// </summary>
    public enum BorderTypes
    {
        Outer,
        All,
        BottomOnly,
        Inner,
        NoBoder,
        LeftOnly,
        RightOnly,
        TopOnly
    }
}

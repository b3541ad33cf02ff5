namespace ZenreVex.Model
{
    /// <summary>
    /// Where a popup shows its tab strip. TopLeft is the default; the popup view asks for Top,
    /// which names the same placement.
    /// </summary>
    public enum PopupTabsPlacement
    {
        TopLeft,
        Top = TopLeft,
        LeftTop,
        BottomLeft
    }
}

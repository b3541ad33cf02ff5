namespace ZenreVex.Common
{
    /// <summary> The side of an element being dragged. </summary>
    public enum Directions
    {
        Left,
        Top,
        Right,
        Bottom
    }
}

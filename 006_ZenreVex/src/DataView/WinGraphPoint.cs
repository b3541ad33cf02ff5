namespace ZenreVex.DataView
{
    /// <summary>
    /// One point of the drawn win graph, in coordinates normalized to the graph area.
    /// </summary>
    public struct WinGraphPoint
    {
        public double X;

        public double AmountWon;

        public double AllinEv;

        public double AmountWonAtSd;

        public double AmountWonWithoutSd;
    }
}

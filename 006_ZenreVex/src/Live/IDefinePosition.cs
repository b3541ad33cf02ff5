using ZenreVex.Poker;

namespace ZenreVex.Live
{
    /// <summary>
    /// A seat at a table that PositionsHelper.FillPositions gives a position.
    /// </summary>
    public interface IDefinePosition
    {
        Positions Position { get; set; }

        int SeatNmb { get; set; }
    }
}

using ZenreVex.Poker.Entities;

namespace ZenreVex.DataView.Services;

/// <summary>
/// A cell of a preflop range with the share (0..1) of its hands that the range holds.
/// </summary>
public class WeightedPreflopCell {
    public PreflopRangeCellHoldem Cell;

    public double Weight;
}

/*
 * Lists the units an amount can be expressed in.
 */
namespace ZenreVex.DataView
{
    public enum AmountUnits
    {
        BigBlind,
        Chip,
        USD,
        EUR,
        GBP,
        INR,
        RMB
    }
}

/*
 * Declares NumericStringKeys with three keys: Players, Last and Months.
 */
namespace ZenreVex.Config
{
    public enum NumericStringKeys
    {
        Players,
        Last,
        Months
    }
}

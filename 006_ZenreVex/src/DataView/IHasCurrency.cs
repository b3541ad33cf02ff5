/*
 * Lets a type report its Currency, as TournamentType does.
 */
namespace ZenreVex.DataView
{
    public interface IHasCurrency
    {
        Poker.Currencies Currency { get; }
    }
}

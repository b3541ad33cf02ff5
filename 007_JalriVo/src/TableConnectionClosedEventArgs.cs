/*
 * Event data naming the poker table connection that was closed.
 */
namespace JalriVo
{
public class TableConnectionClosedEventArgs
{
    public PokerTableConnection PokerTableConnection;
}
}

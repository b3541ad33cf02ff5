/*
 * Pairs a traffic source with a traffic destination to describe one table connection.
 */
using JalriVo.Traffic;

namespace JalriVo
{
public class PokerTableConnection
{
    public TrafficSource Source;
    public TrafficDestination Destination;
}
}

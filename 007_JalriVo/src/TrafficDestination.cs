/*
 * Wraps the IP endpoint that table traffic is sent to.
 */
using System.Net;

namespace JalriVo
{
public class TrafficDestination
{
    public IPEndPoint IPpEndPoint;
}
}

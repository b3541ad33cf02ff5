/*
 * Wraps the IP endpoint that table traffic comes from.
 */
using System.Net;

namespace JalriVo
{
public class TrafficSource
{
    public IPEndPoint IPEndPoint;
}
}

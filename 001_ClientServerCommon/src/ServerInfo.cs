/*
 * Turns one trimmed server line into an IP and a port, split at the line's last colon.
 */
using System;

namespace ClientServerCommon
{
  /// <summary>
  /// Where the server is: one line of servers.txt, "ip:port", e.g. "127.0.0.1:5050".
  /// </summary>
  public class ServerInfo
  {
    public string ServerIp { get; private set; }

    public int Port { get; private set; }

    public static ServerInfo Parse( string line )
    {
      var text = line.Trim();
      var colon = text.LastIndexOf( ':' );
      // Rejects a line with no colon or nothing before it; a non-numeric port makes int.Parse
      // throw instead.
      if( colon <= 0 )
        throw new FormatException( "server line must be ip:port: " + line );
      return new ServerInfo
      {
        ServerIp = text.Substring( 0, colon ),
        Port = int.Parse( text.Substring( colon + 1 ) )
      };
    }
  }
}

using System.IO;
using System.Net.Sockets;
using Common;

namespace ClientServerCommon
{
  /// <summary>
  /// Sends packets to the server over TCP, one connection a call: the packet goes out
  /// length-prefixed with its type id, and a request reads one answer back the same way. A failed
  /// call is tried again retryCount times before its error is thrown.
  /// </summary>
  public class MessageSenderClient
  {
    const int TimeoutMs = 30000;

    readonly string ip;
    readonly int port;
    readonly int retryCount;

    public MessageSenderClient( string ip, int port, int retryCount )
    {
      this.ip = ip;
      this.port = port;
      this.retryCount = retryCount;
    }

    public TAnswer Request<TAnswer>( IRequestClientPacket<TAnswer> packet )
    {
      return (TAnswer) Request( (object) packet );
    }

    /// <summary>
    /// Null when the server closes the connection without an answer.
    /// </summary>
    public object Request( object packet )
    {
      return Send( packet, true );
    }

    public void Post( object packet )
    {
      Send( packet, false );
    }

    object Send( object packet, bool readAnswer )
    {
      var data = ProtoHelper.SerializeWithLengthPrefix( packet, TypeIdHelper.GetTypeId( packet ) );
      for( var attempt = 0; ; attempt++ )
      {
        try
        {
          using( var client = new TcpClient { ReceiveTimeout = TimeoutMs, SendTimeout = TimeoutMs } )
          {
            client.Connect( ip, port );
            var stream = client.GetStream();
            stream.Write( data, 0, data.Length );
            stream.Flush();
            return readAnswer ? TypeIdHelper.Deserialize( stream ) : null;
          }
        }
        catch( IOException ) when( attempt < retryCount )
        {
        }
        catch( SocketException ) when( attempt < retryCount )
        {
        }
      }
    }
  }
}

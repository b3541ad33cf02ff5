using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ClientServerCommon
{
  /// <summary>
  /// Who is asking: sent with every client packet. SessionId is set once the key exchange has
  /// given one.
  /// </summary>
  [ProtoContract( SkipConstructor = true )]
  public class ClientPacketHeader
  {
    [ProtoMember( 1 )]
    public string FingerPrint { get; set; }

    [ProtoMember( 2 )]
    public Guid? SerialKey { get; set; }

    [ProtoMember( 3 )]
    public Guid? SessionId { get; set; }

    [ProtoMember( 4 )]
    public string MachineName { get; set; }

    [ProtoMember( 5 )]
    public List<string> UsedPacksIds { get; set; }

    [ProtoMember( 6 )]
    public string Version { get; set; }

    public ClientPacketHeader( string fingerPrint, Guid? serialKey, Guid? sessionId, string machineName,
      List<string> usedPacksIds, Version version )
    {
      FingerPrint = fingerPrint;
      SerialKey = serialKey;
      SessionId = sessionId;
      MachineName = machineName;
      UsedPacksIds = usedPacksIds;
      Version = version?.ToString();
    }
  }
}

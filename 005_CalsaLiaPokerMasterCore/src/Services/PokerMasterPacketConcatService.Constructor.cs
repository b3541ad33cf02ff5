using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CalsaLia.PokerMasterCore.Packets;

namespace CalsaLia.PokerMasterCore.Services
{
   public partial class PokerMasterPacketConcatService
   {
      private readonly Dictionary<SourceDestination, ConcatingPacketsSet<SCPacket>> _packetsBytes = new Dictionary<SourceDestination, ConcatingPacketsSet<SCPacket>>();

      [MethodImpl(MethodImplOptions.NoInlining)]
      public PokerMasterPacketConcatService(ILoggerPM logger)
      {
         _logger = logger;
      }
   }
}

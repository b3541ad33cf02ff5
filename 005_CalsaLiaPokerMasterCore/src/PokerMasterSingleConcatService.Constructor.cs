using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;

namespace CalsaLia.PokerMasterCore
{
   public partial class PokerMasterSingleConcatService
   {
      // One unfinished packet per connection direction.
      private readonly Dictionary<SourceDestination, ConcatingPacket<SCPacket>> _packetsBytes = new Dictionary<SourceDestination, ConcatingPacket<SCPacket>>();

      [MethodImpl(MethodImplOptions.NoInlining)]
      public PokerMasterSingleConcatService(ILoggerPM logger)
      {
         _logger = logger;
      }
   }
}

/*
 * Holds a saved position offset for one HUD element on one seat, together with the table context
 * it was saved for, and matches it against a lookup key. Callers build a HudDeltaParams value
 * describing the current room, table size, game type, seat, element and view mode, and Hits
 * decides whether a stored HudUserDelta applies to it. How replayer deltas match depends on a
 * replayer configuration flag.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using ZenreVex.Poker;
using ZenreVex.Config;

namespace ZenreVex.Hud
{
  public class HudUserDelta
  {
    public Rooms Room;
    public GameType GameType;
    public Int32 TableSize, SeatNmb;
    public Point Delta;
    public Guid ElementGuid;
    public bool IsReplayer;
    public bool IsShownCards;

    /// <summary>
    /// HUD-Parameter will be compared with saved HUD-Parameters
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]

    public Boolean Hits( HudDeltaParams pars )
    {
      bool hits = pars.Room == Room &&
                    pars.TableSize == TableSize &&
                    pars.GameType.Equals( GameType ) &&
                    pars.SeatNmb == SeatNmb &&
                    pars.ElementGuid.Equals( ElementGuid ) &&
                    pars.IsShownCards == IsShownCards
        ;

      // With SynscronizeHUDWithRealGame on, only deltas saved for real tables match, whatever the
      // key's IsReplayer is, so the replayer reuses real-game positions; with it off, a replayer
      // key matches only replayer deltas and a real key only real ones.
      return ConfigReplayer.I.SynscronizeHUDWithRealGame ?
          hits && !IsReplayer :
          hits && pars.IsReplayer == IsReplayer
        ;
    }
  }

  public struct HudDeltaParams
  {
    public Rooms Room;
    public Int32 TableSize;
    public GameType GameType;
    public Int32 SeatNmb;
    public Guid ElementGuid;
    public bool IsReplayer;
    public bool IsShownCards;

    [MethodImpl(MethodImplOptions.NoInlining)]

    public HudDeltaParams( Rooms room, Int32 tableSize, GameType gameType, Int32 seatNmb, Guid elementGuid, bool isReplayer = false, bool displayShowdownData = false )
    {
      Room = room;
      TableSize = tableSize;
      GameType = gameType;
      SeatNmb = seatNmb;
      ElementGuid = elementGuid;
      IsReplayer = isReplayer;
      IsShownCards = displayShowdownData;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    public bool EqualsIgnoringIsReplayer( HudDeltaParams other )
    {
      // Checks the same six fields that Hits compares, so a replayer key and a real-table key for
      // the same seat and element count as equal.
      return ( Room == other.Room &&
               TableSize == other.TableSize &&
               GameType == other.GameType &&
               SeatNmb == other.SeatNmb &&
               ElementGuid == other.ElementGuid &&
               IsShownCards == other.IsShownCards
      );
    }
  }
}

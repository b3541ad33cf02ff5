/*
 * Declares Prism event types that are published through the event aggregator when a HUD element is
 * dragged or when a new dynamic hand arrives, along with their payload classes. Each moved-event
 * payload pairs the moved element's logical object with a Point named Delta, the same type
 * HudUserDelta stores for each element.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
  public class StatPageItemMovedInHud : CompositePresentationEvent<StatPageItemMovedInHudEventArgs>
  {
  }

  public class HudMenuMoved : CompositePresentationEvent<HudMenuMovedEventArgs>
  {
  }

  public class ShowdownSeatViewMoved : CompositePresentationEvent<ShowdownSeatViewMovedEventArgs>
  {
  }

  public class ShowdownBoardViewMoved : CompositePresentationEvent<ShowdownBoardViewMovedEventArgs>
  {
  }

  /// <summary>
  /// Its payload is DynamicHandData below rather than a moved-element payload.
  /// </summary>
  public class DynamicNewHandReceived : CompositePresentationEvent<DynamicHandData>
  {
  }

  public class StatPageItemMovedInHudEventArgs
  {
    public StatPageItemViewLogical StatPageItemViewLogical;
    public Point Delta;
  }

  public class HudMenuMovedEventArgs
  {
    public HudMenuLogical HudMenuLogical;
    public Point Delta;
  }

  public class ShowdownSeatViewMovedEventArgs
  {
    public ZenreVex.Hud.Controls.ShowdownHudSeatViewLogical ViewLogical;
    public Point Delta;
  }

  public class ShowdownBoardViewMovedEventArgs
  {
    public ZenreVex.Hud.Controls.ShowdownHudBoardViewLogical ViewLogical;
    public Point Delta;
  }

  /// <summary>
  /// Identifies a newly received hand by game number, room and table window handle, together with
  /// the side software value supplied by the publisher.
  /// </summary>
  public class DynamicHandData
  {
    public SideSoftware SideSoftware { get; set; }
    public long GameNumber;
    public Rooms Room;
    public IntPtr TableHwnd;

    /// <summary>
    /// Each argument is stored unchanged; nothing is checked, so a zero window handle or game
    /// number is kept as given.
    /// </summary>
    public DynamicHandData(long gameNumber, Rooms room, IntPtr tableHwnd, SideSoftware sideSoftware)
    {
      GameNumber = gameNumber;
      Room = room;
      TableHwnd = tableHwnd;
      SideSoftware = sideSoftware;
    }
  }
}

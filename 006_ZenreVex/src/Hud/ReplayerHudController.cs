/*
 * Feeds a TableHudManager with HUD data for the hand shown in a replayer window. When the replayer
 * switches hands, OnReplayingHandChanged rewinds the hand to its first state, builds HUD data for
 * it through OnHandStarted and moves the HandStateChanged subscription to the new hand. Each later
 * step then goes through OnHandStateChanged, which rebuilds HUD data for the hand cut at the last
 * action. All entry points lock LockObject, and the nested lock taken inside OnHandStarted does
 * not block because C# locks are reentrant.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;
using JalriVo;
using ZenreVex;

namespace ZenreVex.Hud
{
  public class ReplayerHudController : IDisposable
  {
    private ReplayerViewModel _replayerViewModel;
    private readonly IntPtr _parentWindowHandle;
    private readonly TableHudManager _tableHudManager;
    public IRegHelper IRegHelper;
    public IProfileForGametypeProvider ProfileForGametypeProvider;
    public IActionHitsStatRanges ActionHitsStatRanges;

    private readonly SessionAdvanced _session;
    private readonly string Name;
    public object LockObject;

    public ReplayerViewModel ReplayerViewModel
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _replayerViewModel; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { _replayerViewModel = value; }
    }
    public HudProfile HudProfile;

    public bool IsEditorsPreview;

    ReplayerHandViewModel _currentReplayerHandViewModel;

    /// <summary>
    /// The overlay is drawn over the replayer window as over a table of the first hand's room,
    /// and follows the hands the replayer switches to.
    /// </summary>
    public ReplayerHudController( IntPtr parentWindowHandle, ReplayerViewModel replayerViewModel, HudProfile hudProfile )
    {
      _parentWindowHandle = parentWindowHandle;
      _replayerViewModel = replayerViewModel;
      HudProfile = hudProfile;
      LockObject = new object();
      Name = "Replayer " + parentWindowHandle;
      _session = LogSessions.Replayer;
      // IsReplayer marks this manager's HUD as a replayer HUD; the room comes from the hand
      // current at construction and is not changed when later hands load.
      _tableHudManager = new TableHudManager( parentWindowHandle, replayerViewModel.CurrentHand.Hand.Room, isHudsEditor: false ) { IsReplayer = true };
      // Only hand changes after construction are handled; the hand already loaded is not processed
      // until the replayer raises this event.
      _replayerViewModel.CurrentHandChanged += OnReplayingHandChanged;
    }


    [MethodImpl(MethodImplOptions.NoInlining)]

    public void OnHandStarted( Hand hand, String nicknameOnPrefferedSeat )
    {
      lock ( LockObject )
      {
        LogSessions.Replayer.EnterMethod( string.Format( "ReplayerHudController.OnHandStarted, gameNumber = {0}, nicknameOnPrefferedSeat={1}", hand.GameNumber, nicknameOnPrefferedSeat ) );

        try
        {
          // The hand is replaced by a copy in its initial state, and the table name and window
          // handle are set so that the HUD data treats the replayer window as a live, dynamic
          // table.
          hand = HandHelper.GetHandInInitialStateProcessed( hand, null );
          hand.TableName = Name;
          hand.TableHwnd = _parentWindowHandle;
          hand.IsDynamic = true;

          var hudData = HudDataHelper.GetHudDataOnHandStart( hand: hand,
                                                             handSource: HandSources.Replayer,
                                                             playerOnPrefferedSeat: hand.FindPlayer( nicknameOnPrefferedSeat ?? hand.Heroname ),
                                                             logSes: _session,
                                                             playersInTableStatsMode: null,
                                                             hudProfile: HudProfile,
                                                             replayerHandViewModel: ReplayerViewModel );
          if ( hudData != null )
          {
            hudData.IsEditorsPreview = IsEditorsPreview;
            hudData.TableHudManager = _tableHudManager;

            // The first hand creates the HUD and later hands update it; both run on a background
            // task, so this method returns before the HUD is drawn.
            if ( _tableHudManager.IsHudCreated )
              Task.Factory.StartNew( () => _tableHudManager.UpdateHudForNewHand( hudData ) );
            else
              Task.Factory.StartNew( () => _tableHudManager.CreateHud( hudData ) );

            // Logs the display filter count, or 0 when the popup has no filter list.
            _session.LogInt( "hudData.HudProfile.DisplayFiltersProxies.Count", hudData.HudPopupProxy.DisplayFiltersProxies?.Count ?? 0 );
          }
          else
            _session.LogErrorUnqiue( "HudData is null" );

        }
        catch ( Exception e )
        {
          _session.LogExceptionUnique( "ReplayerHudController.OnHandStarted", e );
        }

        LogSessions.Replayer.LeaveMethod( "ReplayerHudController.OnHandStarted" );
      }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]

    public void OnHandStateChanged( Hand hand, ActionInHand lastAction, Streets lastStreet, string nicknameOnPrefferedSeat = null )
    {
      lock ( LockObject )
      {
        LogSessions.Replayer.EnterMethod( string.Format( "OnHandStateChanged, lastAction={0}, lastStreet = {1}", lastAction, lastStreet ) );
        try
        {
          // Both checks throw into the catch below, so a state change for a hand that is not the
          // current one is only logged and does not reach the HUD.
          if ( _currentReplayerHandViewModel == null )
            throw new InvalidOperationException( "OnHandStateChanged called but _currentReplayerHandViewModel is null" );

          if ( _currentReplayerHandViewModel.Hand != hand )
            throw new InvalidOperationException( "OnHandStateChanged called before OnHandStarted called for the given hand" );

          // A null lastAction means the state before any action, so the initial-state hand is
          // used; otherwise the hand is cut at the action's index in the full action list for the
          // given street.
          var partialHand = lastAction != null ? HandHelper.GetPartialHandProcessed( hand, hand.GetAllActions().IndexOf( lastAction ), lastStreet, null ) : HandHelper.GetHandInInitialStateProcessed( hand, null );
          partialHand.TableName = Name;
          partialHand.TableHwnd = _parentWindowHandle;
          partialHand.IsDynamic = true;

          var hudData = HudDataHelper.GetHudDataOnActionInHand( partialHand,
                                                                handSource: HandSources.Replayer,
                                                                playerOnPrefferedSeat: partialHand.FindPlayer( nicknameOnPrefferedSeat ?? hand.Heroname ),
                                                                logSes: _session,
                                                                playersInTableStatsMode: null,
                                                                hudProfile: HudProfile,
                                                                replayerHandViewModel: ReplayerViewModel );
          if ( hudData != null )
          {
            hudData.IsEditorsPreview = IsEditorsPreview;
            hudData.TableHudManager = _tableHudManager;
          }
          _tableHudManager.UpdateHudForHand( hudData );

        }
        catch ( Exception e )
        {
          _session.LogExceptionUnique( "in ReplayerHudController.OnHandStateChanged", e );
        }

        LogSessions.Replayer.LeaveMethod( "OnHandStateChanged" );
      }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]

    private void OnReplayingHandChanged( ReplayerHandViewModel replayerHandViewModel )
    {
      lock ( LockObject )
      {
        LogSessions.Replayer.EnterMethod( string.Format( "OnReplayerHandChanged, .CurrentHandState.IsFirstState = {0}, .Hand.GameNumber = {1}",
            replayerHandViewModel.CurrentHandState.IsFirstState, replayerHandViewModel.Hand.GameNumber ) );
        try
        {
          // A hand not at its first state is reset first, so the HUD starts from the beginning of
          // the hand.
          if ( !replayerHandViewModel.CurrentHandState.IsFirstState )
            replayerHandViewModel.OnReset();

          OnHandStarted( replayerHandViewModel.Hand, replayerHandViewModel.NicknameOnPrefferedSeat );
          // Unsubscribing from the previous hand comes before subscribing to the new one, so only
          // the current hand's state changes reach OnHandStateChanged.
          if ( _currentReplayerHandViewModel != null )
            _currentReplayerHandViewModel.HandStateChanged -= this.OnReplayingHandStateChanged;
          _currentReplayerHandViewModel = replayerHandViewModel;
          _currentReplayerHandViewModel.HandStateChanged += this.OnReplayingHandStateChanged;

        }
        catch ( Exception e )
        {
          LogSessions.Replayer.LogExceptionUnique( "in ReplayerHudController.OnReplayingHandChanged", e );
        }

        LogSessions.Replayer.LeaveMethod( "OnReplayerHandChanged" );
      }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]

    private void OnReplayingHandStateChanged( ReplayerHandViewModel replayerHandViewModel, ReplayerHandStateChangedEventArgs ea )
    {
      lock ( LockObject )
      {
        // The final state is skipped, leaving the HUD as it was for the last state before it.
        if ( !ea.NewState.IsFinalState )
          OnHandStateChanged( replayerHandViewModel.Hand, ea.NewState.LastActionInHand, ea.NewState.Street );
      }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]

    public void Dispose()
    {
      // Disposes the table HUD manager; the CurrentHandChanged handler stays attached to the
      // replayer view model.
      _tableHudManager?.Dispose();
    }
  }
}

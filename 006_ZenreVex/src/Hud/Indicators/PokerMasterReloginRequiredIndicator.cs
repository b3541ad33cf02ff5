/*
 * Drives a bindable IsActive flag for a warning that a PokerMaster relogin is needed.
 * Key-not-found events turn it on and record the time, login events turn it off, and a thread-pool
 * timer turns it off once more than 20 seconds pass without a new report. Every change goes
 * through DispatcherHelper, so the property is set and PropertyChanged is raised on the UI
 * dispatcher rather than on the event or timer thread.
 */
using System;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Hud.Indicators
{
  public class PokerMasterReloginRequiredIndicator : ObservableObject
  {
    /// <summary>
    /// Null until the first key-not-found report, then the time of the latest one; it is never set
    /// back to null.
    /// </summary>
    private DateTime? _noCommunicationWithTableSince = null;

    /// <summary>
    /// Held in a field so the timer stays referenced for as long as the indicator exists.
    /// </summary>
    private readonly System.Threading.Timer _checkTimer;

    /// <summary>
    /// A table's traffic that no known key opens (PokerMasterKeyNotFound) asks for a relogin; a
    /// login hides the warning, and a check each second hides it once the reports stop.
    /// </summary>
    public PokerMasterReloginRequiredIndicator()
    {
      // Passing true keeps strong references to the handlers, so they stay subscribed even when
      // nothing else holds this indicator.
      Workflow.EventAggregator.GetEvent<PokerMaster.PokerMasterKeyNotFound>().Subscribe( MakeIndicatorVisible, true );
      Workflow.EventAggregator.GetEvent<PokerMaster.PokerMasterLogin>().Subscribe( IndicatorHideTimerTick, true );
      _checkTimer = new System.Threading.Timer( CheckNoCommunicationFromTableTimerTick, null, 1000, 1000 );
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    private void CheckNoCommunicationFromTableTimerTick( object obj )
    {
      if ( IsActive && _noCommunicationWithTableSince != null )
      {
        var dif = DateTime.Now - _noCommunicationWithTableSince.Value;
        // Example: with the last report at time T and one tick per second, the warning is hidden
        // at the first tick more than 20 seconds after T.
        if ( dif.TotalSeconds > 20 )
        {
          DispatcherHelper.Invoke( () => IsActive = false, System.Windows.Threading.DispatcherPriority.Normal );
        }
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    private void IndicatorHideTimerTick( object obj )
    {
      // Runs as the login handler; the check skips the dispatcher call and the change notification
      // when the warning is already hidden.
      if ( IsActive )
        DispatcherHelper.Invoke( () => IsActive = false, System.Windows.Threading.DispatcherPriority.Normal );
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    private void MakeIndicatorVisible( object obj )
    {
      // Updated on every report, even while visible, so each new report restarts the 20-second
      // window.
      _noCommunicationWithTableSince = DateTime.Now;

      if ( !IsActive )
        DispatcherHelper.Invoke( () => IsActive = true, System.Windows.Threading.DispatcherPriority.Normal );
    }

    private bool _isActive = false;

    public bool IsActive
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _isActive; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { _isActive = value; RaisePropertyChanged( "IsActive" ); }
    }
  }
}

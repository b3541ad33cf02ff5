/*
 * Maps a process whose name contains "memu" to a window handle by following its local network
 * connections to the process at the other end. LoadItem keeps that process's connections whose two
 * endpoints are both local with nonzero ports. It then looks for other processes' connections that
 * Connects to each one and returns the first nonzero main window handle among those peers, or
 * IntPtr.Zero.
 */
using ZenreVex.Common;

using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.PokerMaster
{
  /// <summary>
  ///   Memu table hwnd provider.
  /// </summary>
  public class MemuTableHwndProvider : TableHwndProvider
  {
    #region Fields

    /// <summary>
    /// Must be assigned before LoadItem runs, since its IsLocal check decides which connections
    /// count.
    /// </summary>
    public LocalIpAdressHelper _LocalIpAdressHelper;

    #endregion

    #region Instance Methods

    /// <summary>
    ///   Determines whether this instance can provide for the specified process.
    /// </summary>
    /// <param name="processId">The process id.</param>
    /// <returns><c>true</c> if this instance can provide the specified process; otherwise, <c>false</c>.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool CanProvide(int processId)
    {
      // Lowercasing first makes the name match case-insensitive.
      return System.Diagnostics.Process.GetProcessById(processId).ProcessName.ToLower().Contains("memu");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override IntPtr LoadItem(int processId)
    {
      var connections = new LocalConnectionsProvider().GetLocalConnectionsList();
      foreach (var connection in connections.Where(x =>
        {
          if (x.ProcessId == processId && x.LocalAddress.Port != 0 && x.OuterAddress.Port != 0
              && _LocalIpAdressHelper.IsLocal(x.LocalAddress.Ip))
          {
            return _LocalIpAdressHelper.IsLocal(x.OuterAddress.Ip);
          }

          return false;
        }).ToList())
        foreach (var oui in connections.Where(x => x.Connects(connection.OuterAddress, connection.LocalAddress) && !(x.ProcessId == processId)).ToList())
        {
          var hw = System.Diagnostics.Process.GetProcessById(oui.ProcessId).MainWindowHandle;
          if (hw != IntPtr.Zero)
          {
            return hw;
          }
        }

      // Reached when no peer process has a main window.
      return IntPtr.Zero;
    }
    #endregion
  }
}

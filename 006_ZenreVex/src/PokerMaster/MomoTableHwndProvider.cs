using Common;

using ZenreVex.Common;

using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.PokerMaster
{
  /// <summary>
  ///   Momo table hwnd provider.
  /// </summary>
  public class MomoTableHwndProvider : TableHwndProvider
  {
    #region Instance Methods

    /// <summary>
    ///   Determines whether this instance can provide for the specified process.
    /// </summary>
    /// <param name="processId">The process id.</param>
    /// <returns><c>true</c> if this instance can provide the specified process; otherwise, <c>false</c>.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool CanProvide(int processId)
    {
      // Any process whose name contains "ldbox" in any case qualifies.
      return System.Diagnostics.Process.GetProcessById(processId).ProcessName.ToLower().Contains("ldbox");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override IntPtr LoadItem(int processId)
    {
      foreach (var w in new WindowByProcessHelper().GetWindowsFromProcessThreads(processId))
        if (WinApiHelper.GetWindowTitle(w).StartsWith("sub"))
        {
          return w;
        }

      // Throws when no such window exists, rather than returning IntPtr.Zero.
      throw new InvalidOperationException($"Window for processId = {processId} not found.");
    }
    #endregion
  }
}

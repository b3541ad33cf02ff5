/*
 * Reports free memory from a performance counter and this process's private memory, both in
 * megabytes.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Gurock.SmartInspect;

namespace Common
{
  public partial class MemoryProvider
  {
    private readonly Session           log;
    private          PerformanceCounter ramCounter;
    private static   bool              first;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MemoryProvider() : this(null)
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetAvailableMemoryMb()
    {
      try
      {
        log?.LogMessage("Getting _ramCounter.netxValue...");
        // With no counter, or when reading throws, float.MaxValue is returned instead of an error.
        return ramCounter?.NextValue() ?? float.MaxValue;
      }
      catch (Exception x)
      {
        Logger.Main.LogException("in GetAvailableMemoryMb", x);
        return float.MaxValue;
      }
    }

    /// <returns>Process private memory size in MB.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetUsedMemory()
    {
      using (Process proc = Process.GetCurrentProcess())
      {
        // 1048576 is 1024 * 1024; e.g. 524288000 bytes gives 500 MB.
        return proc.PrivateMemorySize64 / 1048576f;
      }
    }
  }
}

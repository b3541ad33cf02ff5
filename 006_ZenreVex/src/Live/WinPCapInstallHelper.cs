using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using SharpPcap;

namespace ZenreVex.Live
{
    /// <summary>
    /// The packet capture library (WinPcap on Windows, libpcap elsewhere) that live PokerMaster
    /// tables are read through.
    /// </summary>
    public static class WinPCapInstallHelper
    {
        /// <summary>
        /// The capture driver's installer, shipped beside the program.
        /// </summary>
        private const string InstallerFileName = "WinPcap_4_1_3.exe";

        /// <summary>
        /// Installed when the capture library loads and can list the network devices.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsWinPCapInstalled()
        {
            try
            {
                return CaptureDeviceList.Instance != null;
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            catch (TypeInitializationException)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs the installer's own wizard and waits until the user has finished it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Install()
        {
            using (Process installer = Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, InstallerFileName)))
            {
                installer.WaitForExit();
            }
        }
    }
}

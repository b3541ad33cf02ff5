using Microsoft.Win32;
using System.Runtime.CompilerServices;

namespace Common
{
    /// <summary>
    /// Reads the installed .NET Framework 4.x release number from the registry.
    /// </summary>
    public static class DotNetVersionHelper
    {
        /// <summary>
        /// Release value of the .NET Framework 4.6 release candidate; every later 4.x release has a
        /// higher one.
        /// </summary>
        private const int Net46RCRelease = 393273;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Is46RCOrHigher()
        {
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)
                       .OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
            {
                return key?.GetValue("Release") is int release && release >= Net46RCRelease;
            }
        }
    }
}

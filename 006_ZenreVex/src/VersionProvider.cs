using System;
using System.Runtime.CompilerServices;
using ClientServerCommon;

namespace ZenreVex
{
    /// <summary>
    /// This build's version, and the server's answer about it once the start-up has asked.
    /// </summary>
    public static class VersionProvider
    {
        public static readonly Version Version = typeof(VersionProvider).Assembly.GetName().Version;

        public static string VersionString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Version.ToString(); }
        }

        public static VersionInfo VersionInfo;
    }
}

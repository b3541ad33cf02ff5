using System.Runtime.CompilerServices;
using ClientServerCommon;

namespace ZenreVex
{
    /// <summary>
    /// Web addresses the server hands out with its version answer.
    /// </summary>
    public static class ExternalUrlProvider
    {
        /// <summary>
        /// Where the installer of the current version is downloaded from; null while unknown.
        /// </summary>
        public static string UpdateUrl;

        /// <summary>
        /// Where the news of the main window are read from; null while unknown.
        /// </summary>
        public static string NewsFeedUrl;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReadLinksFromVersionInfo(VersionInfo versionInfo)
        {
            NewsFeedUrl = versionInfo.NewsFeedUrl;
            UpdateUrl = versionInfo.UpdateUrl;
        }
    }
}

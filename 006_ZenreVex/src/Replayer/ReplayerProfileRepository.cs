using System;
using System.IO;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Finds replayer profiles by their folder; each profile is one folder under ProfilesDir.
    /// </summary>
    public static class ReplayerProfileRepository
    {
        public static string ProfilesDir = Path.Combine(Environment.CurrentDirectory, "Replayers");

        /// <summary>
        /// The profile kept in the given folder (relative to ProfilesDir, with a leading
        /// backslash), or null when there is no such folder.
        /// </summary>
        public static ReplayerProfile GetReplayerProfile(string rootDir)
        {
            return Directory.Exists(ProfilesDir + rootDir) ? new ReplayerProfile { RootDir = rootDir } : null;
        }
    }
}

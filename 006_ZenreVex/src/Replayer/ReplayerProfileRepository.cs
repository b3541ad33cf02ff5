using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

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

        /// <summary>
        /// One profile per folder under ProfilesDir; none when ProfilesDir does not exist.
        /// </summary>
        public static List<ReplayerProfile> GetReplayerProfiles()
        {
            if (!Directory.Exists(ProfilesDir))
            {
                return new List<ReplayerProfile>();
            }

            return Directory.GetDirectories(ProfilesDir)
                .Select(dir => GetReplayerProfile("\\" + Path.GetFileName(dir)))
                .ToList();
        }
    }
}

/*
 * Names and prunes the PostgreSQL server log files kept under the logs folder of the current
 * directory.
 */
using System;
using System.IO;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Properties;

namespace ZenreVex
{
    public class DatabaseLogFilesHelper
    {
        public static string GetLogFileName()
        {
            // The "g" short date and time uses the current culture; slashes and colons become
            // underscores so the text is valid in a file name.
            return $"{Environment.CurrentDirectory}\\logs\\pgsqllog_{DateTime.Now.ToString("g").Replace("/", "_").Replace(":", "_")}.txt";
        }

        public static void RemoverExpiredLogFiles()
        {
            var folder = $"{Environment.CurrentDirectory}\\logs";
            if (!Directory.Exists(folder))
                return;

            // Searches subfolders too; a path matches when it contains "pgsqllog_" anywhere and
            // the file was created more than two days ago.
            Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Where(x => x.Contains("pgsqllog_"))
                .Where(file => File.GetCreationTime(file) < DateTime.Now.AddDays(-2))
                .ToList()
                .ForEach(File.Delete);
        }
    }
}

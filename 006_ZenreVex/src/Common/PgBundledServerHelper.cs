using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Runs the PostgreSQL server shipped with the program (initdb and pg_ctl from
    /// PgsqlBinDirectory) on a data directory of its own.
    /// </summary>
    public static class PgBundledServerHelper
    {
        public static string PgsqlBinDirectory = Path.Combine(Environment.CurrentDirectory, "pgsql", "bin");

        /// <summary>
        /// A folder is a cluster once initdb has written its PG_VERSION file.
        /// </summary>
        public static bool IsDatabaseCluster(string dataDirectory)
        {
            return File.Exists(Path.Combine(dataDirectory, "PG_VERSION"));
        }

        /// <summary>
        /// The cluster accepts local connections without a password, with postgres as superuser.
        /// </summary>
        public static void InitDatabaseCluster(string dataDirectory)
        {
            string output;
            if (Run("initdb", $"-D \"{dataDirectory}\" -U postgres -A trust -E UTF8", true, out output) != 0)
                throw new InvalidOperationException($"initdb failed on {dataDirectory}: {output}");
        }

        /// <summary>
        /// pg_ctl status exits with 0 only while a server runs on this data directory.
        /// </summary>
        public static bool IsServerActive(string dataDirectory, SessionAdvanced log)
        {
            string output;
            int exitCode = Run("pg_ctl", $"status -D \"{dataDirectory}\"", true, out output);
            log.LogMessage($"pg_ctl status ({exitCode}): {output}");
            return exitCode == 0;
        }

        public static Task<bool> IsServerActiveAsync(string dataDirectory, SessionAdvanced log)
        {
            return Task.Run(() => IsServerActive(dataDirectory, log));
        }

        /// <summary>
        /// Waits until the server accepts connections. The server's own output goes to logFile
        /// when one is given.
        /// </summary>
        public static void StartServer(string dataDirectory, int port, string logFile = null)
        {
            var arguments = $"start -w -D \"{dataDirectory}\" -o \"-p {port}\"";
            if (logFile != null)
                arguments += $" -l \"{logFile}\"";

            // The started server keeps the handles it inherits, so pg_ctl's output is not
            // redirected here: reading it would wait for the server to stop.
            string output;
            if (Run("pg_ctl", arguments, false, out output) != 0)
                throw new InvalidOperationException($"pg_ctl could not start the server on {dataDirectory}, port {port}");
        }

        public static Task StartServerAsync(string dataDirectory, int port, string logFile)
        {
            return Task.Run(() => StartServer(dataDirectory, port, logFile));
        }

        private static int Run(string program, string arguments, bool readOutput, out string output)
        {
            var startInfo = new ProcessStartInfo(Path.Combine(PgsqlBinDirectory, program), arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = readOutput,
                RedirectStandardError = readOutput
            };

            using (var process = Process.Start(startInfo))
            {
                var error = readOutput ? process.StandardError.ReadToEndAsync() : null;
                output = readOutput ? process.StandardOutput.ReadToEnd() + error.Result : null;
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}

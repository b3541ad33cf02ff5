/*
 * Tracks which files on disk have already been imported by storing each file's path, last write
 * time and size in a PostgreSQL imported_files table. A file counts as imported only when the
 * stored size matches exactly and the stored time is within a tolerance of 1000 of the current
 * one. ImportedFileInfo.FromFile reads the disk side, GetImpotedFileInfoFromDb reads the stored
 * row, and MarkFileAsImported writes it back through the update_imported_file database function. A
 * separate service reads raw hand history text from a named database on a given server connection,
 * and recognises that database type by its key_value table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using Npgsql;

namespace ZenreVex.Database
{
    public class ImportedFilesService
    {
        /// <summary>
        /// Returns exceptionResult instead of throwing when the file can't be read or the query
        /// fails, so the caller decides whether an error counts as imported or not.
        /// </summary>
        public static bool IsFileImportedOrCatch(string filePath, bool exceptionResult)
        {
            try
            { return IsFileImported(filePath); }
            catch (Exception)
            { return exceptionResult; }
        }

        /// <summary>
        /// Throws IOException when the file is missing or unreadable, and returns false when no row
        /// is stored for the path.
        /// </summary>
        public static bool IsFileImported(string filePath)
        {
            var curFileInfo = ImportedFileInfo.FromFile(filePath);
            if (curFileInfo == null)
            {
                throw new IOException("Can't read fileinfo for " + filePath);
            }

            var importedFileInfoFromDb = GetImpotedFileInfoFromDb(filePath);

            if (importedFileInfoFromDb == null)
            { return false; }

            //db time have another impression
            return importedFileInfoFromDb.Size == curFileInfo.Size && importedFileInfoFromDb.LastModified.AlmostEqual(curFileInfo.LastModified, 1000d);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void MarkFileAsImported(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            var curFileInfo = ImportedFileInfo.FromFile(filePath);

            // Unlike IsFileImported, a missing or unreadable file is silently skipped here rather
            // than raising an error.
            if (curFileInfo == null)
                return;

            MarkFileAsImported(curFileInfo);
        }

        /// <summary>
        /// The time is sent as invariant-culture text and cast to timestamp in SQL, so the text
        /// format does not change with the thread's current culture.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void MarkFileAsImported(ImportedFileInfo fileInfo)
        {
            if (fileInfo == null)
            {
                throw new ArgumentNullException(nameof(fileInfo));
            }

            "SELECT update_imported_file(@path, @modified::timestamp, @size)::TEXT".ExecuteNonQuery(
                new NpgsqlParameter("path", (object)fileInfo.FilePath ?? DBNull.Value),
                new NpgsqlParameter("modified", fileInfo.LastModified.ToString(DateTimeHelper.Format_yyyy_mm_dd_H_mm_ss, CultureInfo.InvariantCulture)),
                new NpgsqlParameter("size", fileInfo.Size));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ImportedFileInfo GetImpotedFileInfoFromDb(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            // The path is inlined into the SQL after PgDatabaseHelper.ReplacePgChars, and to_char
            // formats the date so DateTimeHelper.Parse can read it back. Returns null when no row
            // matches, and uses only the first row if several match.
            return $"SELECT to_char(last_modified_date, '{DateTimeHelper.SelectPgFormat}') , file_size FROM imported_files WHERE file_path = '{PgDatabaseHelper.ReplacePgChars(filePath)}'".ExecuteQuery(dr =>
                new ImportedFileInfo()
                {
                    FilePath = filePath,
                    LastModified = DateTimeHelper.Parse(dr[0].ToString()),
                    Size = Convert.ToInt64(dr[1])
                }).FirstOrDefault();
        }
    }

    public class ImportedFileInfo
    {
        public string FilePath;
        public DateTime LastModified;
        public long Size;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ImportedFileInfo FromFile(string filePath)
        {
            try
            {
                // LastWriteTimeUtc is used, so the times written by MarkFileAsImported and
                // compared by IsFileImported are UTC values.
                var fileInfo = new FileInfo(filePath);
                return File.Exists(filePath) ? new ImportedFileInfo {
                                                    FilePath = filePath,
                                                    LastModified = fileInfo.LastWriteTimeUtc,
                                                    Size = fileInfo.Length
                                                } : null;
            }
            catch (Exception e)
            {
                // Any exception while reading the file info is logged and turned into null, which
                // IsFileImported then reports as an IOException.
                LogSessions.Import.LogExceptionUnique(@"in GetImportedFileInfo", e);
                return null;
            }
        }
    }

    public class H2N3Service : ISideTrackerService
    {
        private string databaseName;

        private ServerConnection db_server;

        public string DatabaseName
        {
            get { return databaseName; }

            set { this.databaseName = value; }
        }


        public ServerConnection ServerConnection
        {
            get { return this.db_server; }

            set { this.db_server = value; }
        }

        public IEnumerable<string> GetAllHands()
        {
            // Returns the hh column of every handhistory row as text, opening DatabaseName through
            // ServerConnection. ServerConnection must be set before this is called.
            return "select hh from handhistory".ExecuteQuery(dr => dr[0].ToString(), this.ServerConnection.Open(this.DatabaseName));
        }

        public IEnumerable<string> GetAllHands(DateTime minDatePlayed)
        {
            // minDatePlayed is ignored, so every hand is returned regardless of date.
            return this.GetAllHands();
        }

        /// <summary>
        /// Uses the passed connection when there is one, and otherwise checks for the table through
        /// DatabaseName and ServerConnection.
        /// </summary>
        public bool VerifyDatabaseType(NpgsqlConnection conn)
        {
            if (conn != null)
                return PgDatabaseHelper.TableExists("key_value", conn);
            else
                return PgDatabaseHelper.TableExists("key_value", this.DatabaseName, this.ServerConnection);
        }
    }
}

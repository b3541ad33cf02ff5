using System;
using System.Collections.Generic;
using Common;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// Reads hand histories out of another tracker's database.
    /// </summary>
    public interface ISideTrackerService
    {
        string DatabaseName { get; set; }

        ServerConnection ServerConnection { get; set; }

        IEnumerable<string> GetAllHands();

        IEnumerable<string> GetAllHands(DateTime minDatePlayed);

        /// <summary>
        /// Whether the database is of this tracker's kind; with a null connection it is opened
        /// from DatabaseName and ServerConnection.
        /// </summary>
        bool VerifyDatabaseType(NpgsqlConnection conn);
    }
}

/*
 * Brings a PostgreSQL database up to the schema this code expects by creating the reports,
 * tournament_summaries and heroes tables when they are absent. Each step checks for its table
 * first, so Update can run repeatedly and adds only what is missing. The SQL is run through an
 * ExecuteNonQuery extension on the query string.
 */
using Common;
using ZenreVex.ParseAndProcess;
using Npgsql;

namespace ZenreVex.Database
{
    public class UpdateDbHelper
    {
        #region Methods

        public static void Update()
        {
            CreateReportsTable();
            CreateTournamentSummariesTable();
            CreateHeroesTable();
        }


        private static void CreateReportsTable()
        {
            // Existence is checked by table name only, so an existing table with a different
            // layout is left unchanged.
            if (!PgDatabaseHelper.TableExists("reports"))
            {
                const string createTournamentFilesTableQuery =
                    " CREATE TABLE reports\r\n            (\r\n                report_id integer PRIMARY KEY,\r\n                header text,\r\n                data oid\r\n            );";


                createTournamentFilesTableQuery.ExecuteNonQuery();
            }            
        }

        private static void CreateTournamentSummariesTable()
        {
            if (!PgDatabaseHelper.TableExists("tournament_summaries"))
            {
                // Creating this table also seeds three counters in key_value and adds two indexes
                // in the same batch. The inserts need key_value to exist already, and they are
                // skipped whenever tournament_summaries is already present.
                const string createTournamentFilesTableQuery =
                    @"
            CREATE TABLE tournament_summaries
            (
                id serial PRIMARY KEY,
                tournament_id bigint    ,
                room_id smallint,
                summary text,                
                data bytea,
                last_import_nmb integer
            ); 

            INSERT INTO key_value VALUES
            ('max_imported_summary_id','0'),
            ('tournament_summaries_count','0'),
            ('tournament_summaries_built_count','0');

CREATE INDEX room_tournament_idx on tournament_summaries (room_id, tournament_id);
CREATE INDEX last_import_nmb_trny_idx ON tournament_summaries (last_import_nmb);
";

                createTournamentFilesTableQuery.ExecuteNonQuery();
            }            
        }


        private static void CreateHeroesTable()
        {
            if (!PgDatabaseHelper.TableExists("heroes"))
            {
                const string createHeroesTableQuery =
                    "CREATE TABLE heroes\r\n            (\r\n                id serial PRIMARY KEY,\r\n                nickname text,\r\n                room_id smallint,\r\n                heroId smallint\r\n            );";

                createHeroesTableQuery.ExecuteNonQuery();
            }
        }

        #endregion
    }
}

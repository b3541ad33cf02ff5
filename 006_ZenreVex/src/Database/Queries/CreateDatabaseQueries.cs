/*
 * Builds PostgreSQL statements that set up the application's database. They create the database,
 * register plpgsql, create the tables, indexes and two update-or-insert functions, and seed
 * key_value. Most methods return SQL text for a caller to execute; UpdateDatabase instead calls
 * PgDatabaseHelper directly. PostBuild alters player_pdi and inserts into key_value, both of which
 * BuildDatabase creates, so BuildDatabase must run first on the new database.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Database.Queries
{
    public class CreateDatabaseQueries
    {
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public static string CreateDatabase(string dbName)
        {
            // Doubling each double quote escapes it inside a quoted identifier; for example, my"db
            // becomes "my""db". A null name stays null and interpolates as nothing.
            var safeName = dbName?.Replace("\"", "\"\"");
            // Quoting keeps the name's case and allows characters an unquoted identifier would
            // reject. In PostgreSQL, CONNECTION LIMIT -1 means no connection limit.
            return $@"
                CREATE DATABASE ""{safeName}"" WITH 
                ENCODING = 'UTF8' TABLESPACE = pg_default 
                CONNECTION LIMIT = -1;";
        }

        /// <summary>
        /// Declares a C-language call handler from the plpgsql library and then the language that
        /// uses it. Neither statement has IF NOT EXISTS, so PostgreSQL raises an error where the
        /// function or language already exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CreateLanguage() =>
            @"
                CREATE FUNCTION plpgsql_call_handler () RETURNS language_handler
                    AS '$libdir/plpgsql', 'plpgsql_call_handler'
                    LANGUAGE c;

                CREATE TRUSTED PROCEDURAL LANGUAGE plpgsql HANDLER plpgsql_call_handler;";

        /// <summary>
        /// None of the CREATE statements use IF NOT EXISTS, so this is meant for an empty database;
        /// a second run fails at the first table. The string is interpolated but has no
        /// placeholders, so $BODY$ and $1..$5 reach PostgreSQL unchanged as dollar quoting and
        /// positional parameters. The (room_id, tournament_id) index on tournament_summaries covers
        /// the filter used by FindSummaryText. Each function tries an UPDATE first and inserts only
        /// when no row matched. A unique_violation on that insert is swallowed and the loop retries
        /// the update.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BuildDatabase() => $@"

            
            CREATE TABLE handhistory
            (
                hh_id serial PRIMARY KEY,
                date_played timestamp without time zone,
                room_id smallint,
                gamenumber bigint,
                hh text,
                last_import_nmb integer DEFAULT 0
            );

            CREATE TABLE player_pdi
            (
                id serial PRIMARY KEY,
                nickname text,
                room_id integer,
                pdi bytea,                 
                pdi_map bytea,
                winnings_summary bytea,
                hands_count integer
            );

            CREATE TABLE key_value
            (
                key text PRIMARY KEY,
                value text
            );

            CREATE TABLE players
            (
                player_id serial,
                room_id integer,
                nickname text,
                vpip_cases integer DEFAULT 0,
                pfr_cases integer  DEFAULT 0,
                vpip_opps integer DEFAULT 0,
                limp_cases integer  DEFAULT 0,
                limp_opps integer DEFAULT 0,
                hands integer DEFAULT 0
            );

            CREATE TABLE filters_ids
            (
                long_id integer,
                short_id integer
            );

            CREATE TABLE filter_groups_ids
            (
                long_id integer,
                short_id integer
            );

            CREATE TABLE imported_files
            (
                file_path text,
                last_modified_date timestamp without time zone,
                file_size bigint
            );

            CREATE TABLE reports
            (
                report_id integer PRIMARY KEY,
                header bytea,
                data bytea
            );

            CREATE TABLE tournament_summaries
            (
                id serial PRIMARY KEY,
                tournament_id bigint,
                room_id smallint,
                summary text,                
                data bytea,
                last_import_nmb integer
            );

            CREATE TABLE heroes
            (
                id serial PRIMARY KEY,
                nickname text,
                room_id smallint,
                heroId smallint
            );



            CREATE INDEX room_nickname ON players (nickname, room_id);
            CREATE INDEX nickname_room ON player_pdi (nickname, room_id);
            CREATE INDEX room_gamenumber ON handhistory (room_id,gamenumber);
            CREATE INDEX last_import_nmb_idx ON handhistory (last_import_nmb);
            CREATE INDEX date_played_idx on handhistory (date_played);
            CREATE INDEX file_path_idx on imported_files (file_path);
            CREATE INDEX room_tournament_idx on tournament_summaries (room_id, tournament_id);
            CREATE INDEX last_import_nmb_trny_idx ON tournament_summaries (last_import_nmb);

              CREATE OR REPLACE FUNCTION update_player(room_id integer, nickname text, vpip real, pfr real, hands integer)
              RETURNS void AS
            $BODY$BEGIN
                    LOOP
                        UPDATE players SET players.vpip = $3, players.pfr = $4, players.hands = $5 WHERE players.room_id = $1 AND players.nickname = $2;
                        IF found THEN
                            RETURN;
                        END IF;
                        BEGIN
                            INSERT INTO players VALUES (nextval('player_id_sec'),room_id,nickname,vpip,pfr,hands);
                            RETURN;
                        EXCEPTION WHEN unique_violation THEN
                        END;
                    END LOOP;
                END;$BODY$
              LANGUAGE plpgsql VOLATILE
              COST 100;
            ALTER FUNCTION update_player(integer, text, real, real, integer)
              OWNER TO postgres;

            CREATE OR REPLACE FUNCTION update_imported_file(filepath text, lastmodifieddate timestamp, filesize bigint)
              RETURNS void AS
            $BODY$BEGIN
                    LOOP
                        UPDATE imported_files SET last_modified_date = lastmodifieddate, file_size = filesize WHERE file_path = filepath;
                        IF found THEN
                            RETURN;
                        END IF;
                        BEGIN
                            INSERT INTO imported_files VALUES (filepath, lastmodifieddate, filesize);
                            RETURN;
                        EXCEPTION WHEN unique_violation THEN
                        END;
                    END LOOP;
                END;$BODY$
              LANGUAGE plpgsql VOLATILE
              COST 100;
            ALTER FUNCTION update_imported_file(text, timestamp, bigint)
              OWNER TO postgres;
            
            ";

        /// <summary>
        /// Adds winnings_summary as bytea only when the column is missing, so running this again on
        /// the same database does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateDatabase()
        {
            global::Common.PgDatabaseHelper.AddColumnIfNotExists("player_pdi", "winnings_summary", "bytea");
        }
        
        /// <summary>
        /// SET STORAGE EXTERNAL makes PostgreSQL store large pdi values out of line without
        /// compression. The inserts seed the counters at '0', the consistency flags at '1' and the
        /// played-date bounds as empty text. Because key is the primary key of key_value, running
        /// this a second time fails on the first duplicate key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public static string PostBuild() =>
            $@"            
            ALTER TABLE player_pdi ALTER COLUMN pdi SET STORAGE EXTERNAL;

            INSERT INTO key_value VALUES
            ('dbversion', '20160521'),
            ('import_nmb', '1'),
            ('built_hands_count','0'),
            ('hh_count','0'),
            ('hh_id_of_last_built_hand','0'),
            ('max_imported_summary_id','0'),
            ('tournament_summaries_count','0'),
            ('tournament_summaries_built_count','0'),
            ('is_handhistory_consistent','1'),
            ('is_players_pdi_consistent','1'),
            ('min_date_played',''),
            ('max_date_played','');
";
    }
}

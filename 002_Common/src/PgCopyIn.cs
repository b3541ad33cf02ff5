/*
 * Base for streaming objects of type T into PostgreSQL through a binary COPY: a subclass supplies
 * WriteIntoStream, which writes one row's columns. The connection and import are opened lazily on
 * the first Write and committed by Dispose, after which Write does nothing.
 */
using System;
using Gurock.SmartInspect;
using Npgsql;
using NpgsqlTypes;

namespace Common
{
    public abstract class PgCopyIn<T> : IDisposable
    {
        private readonly ServerConnection _serverConnection;
        private readonly string            _dbName;
        private readonly string            _copyCmd;
        private          NpgsqlConnection  _conn;
        private          NpgsqlBinaryImporter _bulk;
        private bool _started;
        private bool _stopped;
        private int _objectsWrote;

        protected PgCopyIn(ServerConnection serverConnection, string DBName, string CopyCmd)
        {
            this._serverConnection = serverConnection;
            this._dbName           = DBName;
            this._copyCmd          = CopyCmd;
        }
        protected PgCopyIn(string DBConnectionString, string CopyCmd)
        {
            this._serverConnection    = new ServerConnection();
            this._serverConnection.ConnectionString = DBConnectionString;
            // The database name is read from the connection string itself and appended again when
            // Start builds the connection.
            this._dbName           = new NpgsqlConnectionStringBuilder(DBConnectionString).Database;
            this._copyCmd          = CopyCmd;
        }
        protected abstract void WriteIntoStream(T obj, NpgsqlBinaryImporter writer);

        private void Start() {
            _conn = new NpgsqlConnection($"{_serverConnection}Database={this._dbName};");

            _conn.Open();
            // The command must be a COPY ... FROM STDIN in binary format for BeginBinaryImport to
            // accept it.
            _bulk    = _conn.BeginBinaryImport(_copyCmd);
            _started = true;
        }

        public void Write(T obj)
        {
            // Once Dispose has run, further objects are dropped silently rather than reopening a
            // connection.
            if (_stopped) return;

            if (!_started)
                this.Start();
            
            try
            {
                //start a new row
                _bulk.StartRow();
                WriteIntoStream(obj, _bulk);
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (Exception ex1)
            {
                // On a failed row the import is cancelled and the original exception rethrown; a
                // cancel error whose text contains "Undo copy" is ignored, and any other cancel
                // error is wrapped together with the original failure.
                try
                {
                    _bulk.Cancel();
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (Exception ex2)
                {
                    if (!ex2.ToString().Contains("Undo copy"))
                        throw new Exception($"Failed to cancel copy: {ex2} upon failure: {ex1}");
                }

                throw;
            }
        }

        public void Dispose()
        {
            try
            {
                // Complete commits the rows (Npgsql cancels a COPY that is closed without it); the
                // finally block still closes the connection if either throws.
                _bulk?.Complete();
                _bulk?.Close();
                _bulk?.Dispose();
            }
            finally
            {
                _conn?.Close();                
            }            
            _conn?.Dispose();
            _stopped = true;
        }
    }
}

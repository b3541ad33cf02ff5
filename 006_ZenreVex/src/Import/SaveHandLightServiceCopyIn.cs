/*
 * Streams light-parsed hands into the handhistory table through PostgreSQL binary COPY, using the
 * PgCopyIn base on the current server connection and database. WriteIntoStream writes one row per
 * hand, and its writes must follow the column order of the COPY statement.
 */
using Common;
using ZenreVex.ParseAndProcess;
using Npgsql;
using NpgsqlTypes;

namespace ZenreVex.Import
{
	/// <summary>
	/// Copies light-parsed hands into handhistory of the current database; importNumber goes into
	/// last_import_nmb.
	/// </summary>
	public class SaveHandLightServiceCopyIn : PgCopyIn<HandLightParseResult>
	{
		private readonly int _importNumber;

		public SaveHandLightServiceCopyIn(int importNumber)
			: base(ConnectionProvider.IConnectionProvider.ServerConnection, ConnectionProvider.IConnectionProvider.DatabaseName,
				"COPY handhistory (date_played, room_id, gamenumber, hh, last_import_nmb) FROM STDIN (FORMAT BINARY)")
		{
			_importNumber = importNumber;
		}

		protected override void WriteIntoStream(HandLightParseResult data, NpgsqlBinaryImporter writer)
		{
			// A missing play date is written as SQL NULL so the row keeps its five columns.
			if (data.DatePlayed == null)
				writer.WriteNull();
			else
				writer.Write(data.DatePlayed.Value, NpgsqlDbType.Timestamp);
			// Room is narrowed to short for the smallint column.
			writer.Write((short)data.Room, NpgsqlDbType.Smallint);
			writer.Write(data.GameNumber, NpgsqlDbType.Bigint);
			writer.Write(data.HH.ToString(), NpgsqlDbType.Text);
			// The same import number goes on every row this instance writes.
			writer.Write(_importNumber, NpgsqlDbType.Integer);
		}
	}
}

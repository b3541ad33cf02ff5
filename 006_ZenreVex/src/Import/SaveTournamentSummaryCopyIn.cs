/*
 * Bulk-writes tournament summaries into tournament_summaries using PostgreSQL binary COPY, with
 * the base class calling WriteIntoStream once for each row.
 */
using System;
using Common;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;
using Npgsql;
using NpgsqlTypes;

namespace ZenreVex.Import
{
	public class SaveTournamentSummaryCopyIn : PgCopyIn<TournamentSummarySaveData>
	{
		private readonly int _appVersion;

		/// <summary>
		/// Copies into tournament_summaries of the current database; appVersion goes into
		/// last_import_nmb.
		/// </summary>
		public SaveTournamentSummaryCopyIn(int appVersion)
			: base(ConnectionProvider.IConnectionProvider.ServerConnection, ConnectionProvider.IConnectionProvider.DatabaseName,
				"COPY tournament_summaries (tournament_id, room_id, summary, data, last_import_nmb) FROM STDIN (FORMAT BINARY)")
		{
			_appVersion = appVersion;
		}

		/// <summary>
		/// The values must follow the order and types of the column list in the COPY command, or
		/// the binary import fails.
		/// </summary>
		protected override void WriteIntoStream(TournamentSummarySaveData data, NpgsqlBinaryImporter writer)
		{
			writer.Write(data.ParseData.TournamentId, NpgsqlDbType.Bigint);
			writer.Write((short)data.ParseData.Room, NpgsqlDbType.Smallint);
			// Windows line endings are stored as "\n".
			writer.Write(data.SummaryText.Replace("\r\n", "\n"), NpgsqlDbType.Text);
			// The data column holds the parse data serialised to bytes by ProtoHelper.
			writer.Write(ProtoHelper.SerializeToBytes(data.ParseData), NpgsqlDbType.Bytea);
			writer.Write(_appVersion, NpgsqlDbType.Integer);
		}
	}
}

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
		private readonly string _appVersion;

		protected override void WriteIntoStream(TournamentSummarySaveData data, NpgsqlBinaryImporter writer)
		{
			writer.Write(data.ParseData.TournamentId, NpgsqlDbType.Bigint);
			writer.Write((short)data.ParseData.Room, NpgsqlDbType.Smallint);
			// Line endings are normalised so the stored text uses LF only.
			writer.Write(data.SummaryText.Replace("\r\n", "\n"), NpgsqlDbType.Text);
			writer.Write(ProtoHelper.SerializeToBytes(data.ParseData), NpgsqlDbType.Bytea);
			// The version string is written into an integer column, so it must be numeric.
			writer.Write(_appVersion, NpgsqlDbType.Integer);
		}
	}
}

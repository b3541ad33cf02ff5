/*
 * Streams hands from a PostgreSQL query one row at a time. The first MoveNext fetches the query
 * text, then the DataReader, Command and Connection properties lazily open the connection, build
 * the command and execute it. Rows that fail to convert are logged and skipped. Dispose and Reset
 * release all three resources, and the next MoveNext runs the same query again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Poker;
using Npgsql;

namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// Gets hands from DB by query
	/// </summary>
	public class HandsFromDatabaseEnumerator : IEnumerator<Hand>
	{
		/// <summary>
		/// Called only once, on the first MoveNext. The result is kept across Reset.
		/// </summary>
		private readonly Func<string> GetQuery;
		private Hand current;
		private string query;
		private NpgsqlConnection connection;
		private NpgsqlCommand command;
		private NpgsqlDataReader dataReader;

		/// <param name="getQuery">Function that gets query</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HandsFromDatabaseEnumerator(Func<string> getQuery)
		{
			GetQuery = getQuery;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Releases resources in reverse order of creation: reader, then command, then
			// connection.
			if (dataReader != null)
			{
				dataReader.Dispose();
			}

			if (command != null)
			{
				command.Dispose();
			}

			if (connection != null)
			{
				connection.Close();
				connection.Dispose();
			}

			// Clearing the fields lets the lazy properties rebuild everything on the next
			// MoveNext.
			dataReader = null;
			command = null;
			connection = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool MoveNext()
		{
			if (query == null)
			{
				query = GetQuery();
			}

			var isMoveToNextAllowed = false;

			while (!isMoveToNextAllowed)
			{
				// The first access opens the connection and executes the query. When no rows
				// remain, the resources stay open until Dispose.
				if (!DataReader.Read())
				{
					return false;
				}

				try
				{
					// create hand from DataReader
					current = Hand.FromDatabaseHh(DataReader[0].ToInt(), (Rooms)DataReader[1].ToInt(), DataReader[2].ToString(), null, null);
					isMoveToNextAllowed = true;
				}
				catch (Exception ex)
				{
					// The bad row is logged as a warning and the loop moves to the next row, while
					// Current still holds the previous hand.
					LogSessions.Database.LogExceptionUnique("In HandsFromDatabaseEnumerator.MoveNext", ex, null, Level.Warning);
				}
			}

			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Reset()
		{
			Dispose();
		}


		/// <summary>
		/// Null until the first successful MoveNext.
		/// </summary>
		public Hand Current
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return current; }
		}

		object IEnumerator.Current
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Current; }
		}

		/// <summary>
		/// SQL Query string
		/// </summary>
		public string Query
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return query; }
		}

		/// <summary>
		/// Get connection and create if not exist
		/// </summary>
		public NpgsqlConnection Connection
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return connection ?? (connection = ConnectionProvider.GetOpened()); }
		}

		/// <summary>
		/// Get command and create if not exists
		/// </summary>
		public NpgsqlCommand Command
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return command ?? (command = new NpgsqlCommand(Query, Connection)); }
		}

		/// <summary>
		/// Gets datareader, create if not exists, call execute datareader
		/// </summary>
		public NpgsqlDataReader DataReader
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return dataReader ?? (dataReader = Command.ExecuteReader()); }
		}
	}
}

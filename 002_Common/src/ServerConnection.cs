/*
 * Holds PostgreSQL server connection settings, filled by parsing an Npgsql connection string and
 * written back out in key=value form by ToString. Only Host, User, Port and Password are protobuf
 * members and take part in Equals; Timeout, CommandTimeout and PoolSize are neither serialized by
 * protobuf nor compared.
 */
namespace Common {
	using System;
	using ProtoBuf;

	[Serializable]
	[ProtoContract]
	public class ServerConnection : IEquatable<ServerConnection> {
		[ProtoMember(1)]
		public string Host;
		[ProtoMember(2)]
		public string User;
		[ProtoMember(3)]
		public int Port;
		[ProtoMember(4)]
		public string Password;
		public string Timeout;
		public string CommandTimeout;
		public int PoolSize;

		/// <summary>
		/// Sets the fields from an Npgsql connection string (User ID, Password, Host, Port, Timeout,
		/// CommandTimeout, MaxPoolSize).
		/// </summary>
		public string ConnectionString {
			set {
				var builder = new Npgsql.NpgsqlConnectionStringBuilder(value);
				User = builder.Username;
				Password = builder.Password;
				Host = builder.Host;
				Port = builder.Port;
				// Both timeouts are stored as text, so ToString writes them back exactly as
				// parsed.
				Timeout = builder.Timeout.ToString();
				CommandTimeout = builder.CommandTimeout.ToString();
				PoolSize = builder.MaxPoolSize;
			}
		}



		public bool Equals(ServerConnection other) => (other.User == User) && (other.Host == Host) && (other.Port == Port) && (other.Password == Password);
		/// <summary>
		/// Each key=value pair goes on its own line with leading spaces and ends with a semicolon.
		/// </summary>
		public override string ToString() => string.Format(
"\r\n                User ID={0};" +
"\r\n                Password={1};" +
"\r\n                Host={2};" +
"\r\n                Port={3};" +
"\r\n                Timeout={4};" +
"\r\n                CommandTimeout={5};" +
"\r\n                MaxPoolSize={6};",
				User,
				Password,
				Host,
				Port,
				Timeout,
				CommandTimeout,
				PoolSize);

	}
}

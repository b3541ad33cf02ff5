/*
 * Holds the last viewed news id in a protobuf-serialized object, created and loaded on first read
 * of I.
 */
using Common;

namespace ZenreVex.NewsFeed
{
	[ProtoBuf.ProtoContract]
	public class ConfigNewsFeed : SingleFileObject<ConfigNewsFeed>
	{
		private static ConfigNewsFeed instance;
		public static ConfigNewsFeed I => instance ?? (instance = new ConfigNewsFeed().Load());

		[ProtoBuf.ProtoMember(1)]
		public int LastViewedNewsId { get; set; }
	}
}

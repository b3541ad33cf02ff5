using System.Linq;
using Common;

namespace ZenreVex.Common
{
    public static class ProtoEqualityExtensions
    {
        /// <summary>
        /// Whether the two objects serialize to the same protobuf bytes, i.e. hold the same saved
        /// values.
        /// </summary>
        public static bool EqualsByProto<T>(this T obj, T other)
        {
            return ProtoHelper.SerializeToBytes(obj).SequenceEqual(ProtoHelper.SerializeToBytes(other));
        }
    }
}

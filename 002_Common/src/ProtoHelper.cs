using System;
using System.IO;
using ProtoBuf;

namespace Common
{
    /// <summary> Protocol buffers serialization to and from bytes and strings. </summary>
    public static class ProtoHelper
    {
        public static byte[] SerializeToBytes<T>(T obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Serializer.Serialize(stream, obj);
                return stream.ToArray();
            }
        }

        public static T Deserialize<T>(byte[] bytes)
        {
            using (MemoryStream stream = new MemoryStream(bytes))
                return Serializer.Deserialize<T>(stream);
        }

        /// <summary> The serialized object as base64 text, e.g. to pass it on a command line. </summary>
        public static string SerializeToString<T>(T obj)
        {
            return Convert.ToBase64String(SerializeToBytes(obj));
        }

        /// <summary>
        /// The object, of a type known only at run time, serialized with a length prefix and the
        /// field number typeId, so the reader can tell which type follows.
        /// </summary>
        public static byte[] SerializeWithLengthPrefix(object obj, int typeId)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Serializer.NonGeneric.SerializeWithLengthPrefix(stream, obj, PrefixStyle.Base128, typeId);
                return stream.ToArray();
            }
        }

        /// <summary> A deep copy made by serializing the object and reading it back. </summary>
        public static T CloneByProto<T>(this T obj)
        {
            return Serializer.DeepClone(obj);
        }
    }
}

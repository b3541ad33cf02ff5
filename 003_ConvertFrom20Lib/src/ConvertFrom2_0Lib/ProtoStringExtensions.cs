using Common;
using ProtoBuf.Meta;
using System.IO;

namespace ConvertFrom2_0Lib
{
    /// <summary>
    /// Carries an object from one protobuf model to another as base64 text: written with the
    /// model given (e.g. ProtobufOldModel.Model), read with the default one.
    /// </summary>
    public static class ProtoStringExtensions
    {
        public static string SerializeToString<T>(this T obj, TypeModel model)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                model.Serialize(stream, obj);
                return System.Convert.ToBase64String(stream.ToArray());
            }
        }

        public static T Deserialize<T>(this string str)
        {
            return ProtoHelper.Deserialize<T>(System.Convert.FromBase64String(str));
        }
    }
}

using ProtoBuf;

namespace Common.ObjectCopier
{
    /// <summary>
    /// Deep copy through protobuf-net: the copy holds what the object's proto contract saves.
    /// </summary>
    public class ObjectCopierProto : IObjectCopier
    {
        public T Clone<T>(T obj)
        {
            return Serializer.DeepClone(obj);
        }
    }
}

using Common.ObjectCopier;

namespace Common
{
    /// <summary> Deep copies through a protobuf round trip (members without ProtoMember are not copied). </summary>
    public class ObjectCopierProto : IObjectCopier
    {
        public T Clone<T>(T obj)
        {
            return obj.CloneByProto();
        }
    }
}

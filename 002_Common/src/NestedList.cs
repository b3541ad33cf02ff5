/*
 * Wraps a list as protobuf-net member 1, so a list can be nested inside other serialized
 * collections.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace Common
{
  [ProtoContract]
  public class NestedList<T>
  {
    [ProtoMember(1)]
    public List<T> List;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public NestedList(List<T> list)
    {
      List = new List<T>();
      List = list;
    }
  }
}

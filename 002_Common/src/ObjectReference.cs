/*
 * Boxes a value in a class so several holders share and update one value.
 */
using System.Runtime.CompilerServices;

namespace Common
{
  public class ObjectReference<T>
  {
    public T Value;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ObjectReference(T value)
    {
      Value = value;
    }
  }
}

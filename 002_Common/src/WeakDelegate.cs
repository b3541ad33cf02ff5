using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Common
{
  /// <summary>
  /// Calls a method on its target without keeping the target alive.
  /// </summary>
  public class WeakDelegate
  {
    private WeakReference targetReference;
    private MethodInfo    method;

    /// <summary> Keeps the delegate's method and only a weak reference to its target. </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public WeakDelegate(Delegate action)
    {
      targetReference = new WeakReference(action.Target);
      method          = action.Method;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public object Invoke(params object[] args)
    {
      // Read Target only once: the object could be collected between a check and its use.
      object target = targetReference.Target;
      if (target != null)
      {
        return method.Invoke(target, args);
      }

      return null;
    }

    /// <summary> Use 'isAlive' with moved into global variables parameters, like easyresolver, easyparser. </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public object Invoke(out bool isAlive, params object[] args)
    {
      object target = targetReference.Target;
      isAlive = target != null;
      if (!isAlive)
        return null;

      return method.Invoke(target, args);
    }
  }
}

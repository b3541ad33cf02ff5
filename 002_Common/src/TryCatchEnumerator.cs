using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Gurock.SmartInspect;

namespace Common
{
  /// <summary>
  /// Wraps an enumerator so that an exception thrown by MoveNext is logged and enumeration goes on
  /// with the next item; an InvalidOperationException ends the enumeration.
  /// </summary>
  public class TryCatchEnumerator<T> : IEnumerator<T>
  {
    private readonly IEnumerable<T>  items;
    private readonly SessionAdvanced log;
    private          IEnumerator<T>  enumerator;
    private          T               current;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TryCatchEnumerator(IEnumerable<T> items, SessionAdvanced log = null)
    {
      this.items = items;
      this.log   = log;
      enumerator = items.GetEnumerator();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool MoveNext()
    {
      bool result = false;

      // An enumerator that keeps throwing makes this loop run forever; the loop ends only on
      // success, when the end is reached, or when the enumerator becomes invalid.
      while (!result)
      {
        try
        {
          if (enumerator.MoveNext())
          {
            result  = true;
            current = enumerator.Current;
          }
          else
          {
            result = false;
            break;
          }
        }
        catch (System.InvalidOperationException x)
        {
          log?.LogExceptionUnique($"in IEnumerator<{typeof(T).Name}>.MoveNext", x);
          result = false;
          break;
        }
        catch (System.Exception x)
        {
          // Log is optional; without it, exceptions are swallowed silently.
          log?.LogExceptionUnique($"in IEnumerator<{typeof(T).Name}>.MoveNext", x);
        }
      }

      return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Reset()
    {
      enumerator?.Dispose();
      // Calls GetEnumerator again rather than resetting the inner enumerator, so the source
      // enumeration starts over.
      enumerator = items.GetEnumerator();
    }

    public T Current
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return current; }
    }

    object IEnumerator.Current
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Current; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
      enumerator?.Dispose();
    }
  }
}

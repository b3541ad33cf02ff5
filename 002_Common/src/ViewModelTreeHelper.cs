/*
 * Walks a view-model's parent chain upward through Parent, continuing only while each step
 * implements IHasParent. The helpers find the nearest or outermost ancestor of a type, list all
 * ancestors, or check that ancestors are expanded.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Common
{
  public static class ViewModelTreeHelper
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T FindParentIncludingGiven<T>(this ViewModelBase vm)
    {
      if (vm is T) return vm.Cast<T>();
      return FindParent<T>(vm);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T FindParent<T>(this ViewModelBase vm)
    {
      object parent = vm.Parent;

      // Yields the nearest ancestor of type T, or null once the chain ends or reaches an object
      // without IHasParent.
      while (parent != null && !(parent is T))
      {
        if (parent is IHasParent)
          parent = parent.Cast<IHasParent>().Parent;
        else
          parent = null;
      }

      return (T) parent;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<object> GetAllParents(this IHasParent vm)
    {
      object parent = vm.Parent;
      if (parent != null)
        yield return parent;

      while (parent != null)
      {
        // An ancestor that is not IHasParent is still yielded, but the walk stops after it.
        if (parent is IHasParent)
          parent = parent.Cast<IHasParent>().Parent;
        else
          yield break;
        if (parent != null)
          yield return parent;
      }
    }

    /// <summary> If all parents are expanded. </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsAllParentsExpanded(IHasParent item)
    {
      foreach (object parent in item.GetAllParents())
      {
        // The check stops at the first ancestor that is not IExpandable and treats everything from
        // there up as expanded.
        if (parent is IExpandable)
        {
          if (!parent.Cast<IExpandable>().IsExpanded)
            return false;
        }
        else
          return true;
      }

      return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T FindRootParent<T>(this ViewModelBase vm)
    {
      object parent = vm.Parent;
      T    result;
      if (parent is T)
        result = (T) parent;
      else
      {
        if (vm is T)
          result = (T) (object) vm;
        else
          result = default(T);
      }

      // Result is overwritten while climbing, so the outermost T ancestor wins; vm itself is used
      // only when no ancestor is T.
      while (parent != null)
      {
        if (parent is IHasParent)
        {
          parent = parent.Cast<IHasParent>().Parent;
          if (parent is T)
            result = (T) parent;
        }
        else
          parent = null;
      }

      return result;
    }
  }
}

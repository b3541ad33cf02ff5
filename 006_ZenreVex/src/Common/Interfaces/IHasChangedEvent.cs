using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Raises Changed with itself whenever any of its values changes.
    /// </summary>
    public interface IHasChangedEvent<T>
    {
        event Action<T> Changed;
    }
}

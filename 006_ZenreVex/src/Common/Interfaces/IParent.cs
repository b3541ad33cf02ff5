using System.Collections.Generic;

namespace ZenreVex.Common
{
    /// <summary>
    /// An editor item that holds other items; names all of them, nested ones included.
    /// </summary>
    public interface IParent
    {
        IEnumerable<object> GetAllChildren();
    }
}

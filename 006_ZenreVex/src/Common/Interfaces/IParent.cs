using System.Collections.Generic;

namespace ZenreVex.Common
{
    /// <summary>
    /// An editor item that holds other items (a popup its pages, a page its items, an item its
    /// content).
    /// </summary>
    public interface IParent
    {
        IEnumerable<object> GetChildren();
    }

    public static class ParentExtensions
    {
        /// <summary>
        /// Every item below the parent, each child followed by the items below it.
        /// </summary>
        public static IEnumerable<object> GetAllChildren(this IParent parent)
        {
            foreach (object child in parent.GetChildren())
            {
                yield return child;

                if (child is IParent childParent)
                {
                    foreach (object grandChild in childParent.GetAllChildren())
                    {
                        yield return grandChild;
                    }
                }
            }
        }
    }
}

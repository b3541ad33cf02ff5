/*
 * Declares the class HandP, which has no members, in the ZenreVex.DataModel namespace.
 */
namespace ZenreVex.DataModel
{
    public class HandP
    {
    }
}

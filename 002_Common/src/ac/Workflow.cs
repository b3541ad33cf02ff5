/*
 * Declares an empty internal Workflow class in the ac namespace.
 */
using System.Runtime.CompilerServices;

namespace ac
{
    internal class Workflow
    {
    }
}

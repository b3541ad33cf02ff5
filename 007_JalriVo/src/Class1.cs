/*
 * Declares an empty public class with only a parameterless constructor.
 */
using System.Runtime.CompilerServices;

namespace JalriVo
{
    public class Class1
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Class1()
        {
        }
    }
}

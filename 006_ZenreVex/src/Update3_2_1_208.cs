using System.Runtime.CompilerServices;

namespace ZenreVex
{
    /// <summary>
    /// The one-time step of version 3.2.1.208. Nothing left in the program says what that version
    /// changed in older data (its models carry no 3.2.1.208 marks), so the step has nothing to do;
    /// it is still recorded as done, as every one-time step is.
    /// </summary>
    public class Update3_2_1_208 : IFirstRunUpdate
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Run()
        {
        }
    }
}

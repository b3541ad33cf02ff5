/*
 * An empty class that declares no fields, methods or state.
 */
using ZenreVex.Poker;
using System.Runtime.CompilerServices;

namespace ZenreVex.ParseAndProcess.Builders
{
    public class HandBuilder
    {

    }
}

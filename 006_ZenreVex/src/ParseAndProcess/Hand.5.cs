using System.Runtime.CompilerServices;
using ZenreVex.Exceptions;
using ZenreVex.HandEvaluator.New;
using ZenreVex.Hands;
using ZenreVex.HUD;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public partial class Hand
    {
    }
}

/*
 * Two public pot amounts: the total pot and the part still in the center.
 */
using System.Management;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.Live;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using JalriVo;

namespace ZenreVex.Live
{
    public class PotFrame
    {
        public double TotalPot;

        public double PotInCenter;

    }
}

// STAND-IN: the filter engine that checks a hand against a display filter is not in this tree and no
// package serves it. This plain stand-in finds no matching cases (CheckCases answers null).
namespace ZenreVex.Hud
{
    using System.Collections.Generic;
    using ZenreVex.Model;
    using ZenreVex.ParseAndProcess;

    public class ActionHitsRanges
    {
    }

    public class HandAnalyzer
    {
        public HandAnalyzer(Hand hand, ActionHitsRanges actionHitsRanges)
        {
        }

        public List<string> CheckCases(FilterCheckProxy filterCheckProxy)
        {
            return null;
        }
    }
}

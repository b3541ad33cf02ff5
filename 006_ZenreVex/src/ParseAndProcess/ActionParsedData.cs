/*
 * One parsed player action: who acted, the amount, the type, the all-in and capped flags and the
 * street, with a short text for display.
 */
using System;
using System.Runtime.CompilerServices;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class ActionParsedData
    {
        public string Nickname { get; set; }

        public double? Amount { get; set; }

        public bool? IsAllin { get; set; }

        public ActionTypes? Type { get; set; }

        public Streets Street { get; set; }

        public bool? IsCapped { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // A missing type prints "null". An action that is not all-in leaves an empty slot, so
            // two spaces separate the type and the street.
            return $"{Nickname} {(Type.HasValue ? Type.Value.ToShortAbr() : "null")} {(IsAllin.HasValue && IsAllin.Value ? "AI" : null)} {Street.ToLongAbbr()}";
        }
    }
}

/*
 * Builds up a Filter in place through chained calls, each returning the same builder. Actions are
 * kept per street: WithActions and WithPreflopActions replace a street's options with a single
 * row, and OrActions adds further rows to that street. WithHandDetails adds hand option values.
 * Filter must be assigned before any call.
 */
using Common;
using System;
using System.Runtime.CompilerServices;
using ZenreVex.Poker;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Model
{
    public class FilterBuilder
    {
        public Filter Filter;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterBuilder WithPreflopActions(params ActionInFilter[] actions)
        {
            return this.WithActions(Streets.Preflop, actions);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterBuilder WithActions(Streets street, params ActionInFilter[] actions)
        {
            // Clearing the street first means that calling WithActions twice for one street keeps
            // only the second set of actions.
            this.Filter.Streets.Remove(x => x.Street == street);

            this.Filter.Streets.Add(new StreetFilterOptions()
            {
                Street = street,
                ActionRows = new List<ActionRow>()
                {
                    new ActionRow()
                    {
                        Actions = actions.ToList()
                    }
                }
            });

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterBuilder OrActions(Streets street, params ActionInFilter[] actions)
        {
            // First throws InvalidOperationException when the street has no options yet, so
            // WithActions must run for the same street before this.
            this.Filter.Streets.First(x => x.Street == street).ActionRows.Add(new ActionRow()
            {
                Actions = actions.ToList()
            });

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterBuilder WithHandDetails(params object[] options)
        {
            // Options come as key/value pairs, so (key, 5) adds key with 5.0; an odd count throws
            // IndexOutOfRangeException when it reads the missing value.
            for (int i = 0; i < options.Length; i += 2)
                this.Filter.HandOptions.Add(options[i].Cast<HandOptionParameters>(), Convert.ToDouble(options[i + 1]));

            return this;
        }
    }
}

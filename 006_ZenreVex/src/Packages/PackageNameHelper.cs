/*
 * Builds and edits stat names of the form "Name [p1; p2]", where the bracketed part holds
 * semicolon-separated parameters. GetParameters and RemoveParameters split a name into its
 * parameter list and its bare name. The Set and Add methods change that list and rebuild the name
 * through ReplaceParameters and SetParameters, which sort the parameters with
 * StatParameterPriorityComparer and join them with "; ". AddSuffix, AddAction and AddStreet edit
 * the bare name instead, inserting text before " [" so the parameters stay at the end. Only the
 * first bracket pair is read or removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Packages
{
    public class PackageNameHelper
    {
        /// <summary>
        /// All eleven position flags together; the vs-positions builder treats this value as "no
        /// position restriction" for either side.
        /// </summary>
        private const Positions AllPositions = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SetPositions(Positions playerPositions, string statName)
        {
            // Any existing position parameter is dropped before the new one is inserted. The final
            // place of the new text is set by the comparer's sort in SetParameters, not by index
            // 0.
            List<string> parameters = GetParameters(statName);
            parameters.Remove(IsPositionParameter);

            parameters.Insert(0, playerPositions.ToStringRepresentation());

            return ReplaceParameters(statName, parameters);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SetPositionsVsPositions(Positions playerPositions, Positions villainPositions, string statName)
        {
            // A name cannot express both sides being unrestricted, so this case throws.
            if (villainPositions == AllPositions && playerPositions == AllPositions)
            {
                throw new InvalidOperationException("Can't build stat name for all vs all positions");
            }

            // When one side is unrestricted, the name falls back to the single-sided form.
            if (villainPositions == AllPositions)
                return SetPositions(playerPositions, statName);

            if (playerPositions == AllPositions)
                return SetVsPositions(villainPositions, statName);

            List<string> parameters = GetParameters(statName);
            parameters.Remove(IsPositionParameter);

            string playerPositionsText = playerPositions.ToStringRepresentation();
            string villainPositionsText = villainPositions.ToStringRepresentation();
            parameters.Insert(0, $"{playerPositionsText} vs {villainPositionsText}");

            return ReplaceParameters(statName, parameters);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SetVsPositions(Positions villainPositions, string statName)
        {
            List<string> parameters = GetParameters(statName);
            parameters.Remove(IsPositionParameter);

            parameters.Insert(0, $"vs {villainPositions.ToStringRepresentation()}");

            return ReplaceParameters(statName, parameters);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SetBetSizingInBB(double left, double right, string statName)
        {
            List<string> parameters = GetParameters(statName);

            // Any existing sizing parameter is dropped first, so a name holds at most the one
            // built here.
            parameters.Remove(IsBetSizingParameter);
            // With left 2 and right 5 this builds "2-5bb"; with right at positive infinity it
            // builds "2bb+". Both numbers are formatted by the current culture.
            string text = $"{left}";
            if (double.IsPositiveInfinity(right))
            {
                text += "bb+";
            }
            else
            {
                text = text + "-" + right + "bb";
            }

            parameters.Add(text);

            return ReplaceParameters(statName, parameters);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ContainsParameters(string statName) => statName.Contains('[');

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ContainsPosition(string statName) => GetParameters(statName).Any(IsPositionParameter);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsPositionParameter(string parameter)
        {
            // Matching is by substring, so "vs BB" and "BTN vs CO" both count as position
            // parameters.
            return EnumHelper.GetValues<Positions>().Any((Positions x) => parameter.Contains(x.ToString()));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsBetSizingParameter(string parameter) => parameter.Contains("bb");

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetParameters(string statName)
        {
            // For "VPIP [BTN ; IP]" this yields ["BTN", "IP"]. When no bracketed text is found,
            // the result is an empty list, never null.
            return GetParametersString(statName)?.Split(new char[]
            {
                ';'
            }).ToList((string x) => x.Trim()) ?? new List<string>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetParametersString(string statName)
        {
            return statName.BetweenFirstAndNext("[", "]", 0)?.Trim();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveParameters(string statName)
        {
            if (!ContainsParameters(statName))
                return statName;

            // For "VPIP [BTN; IP]" the start index is 5 and the end index is 13, so count is 9 and
            // "VPIP" is left. If ']' comes before '[' or is missing, count drops below one, and a
            // negative count makes string.Remove throw.
            int startIndex = statName.IndexOf('[');
            int endIndex = statName.IndexOf(']');

            int count = endIndex - startIndex + 1;
            return statName.Remove(startIndex, count).Trim();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SetParameters(string statName, IEnumerable<string> parameters)
        {
            List<string> list = parameters.ToList<string>();
            // An empty list leaves the name as given and adds no empty brackets.
            if (!list.Any<string>())
                return statName;

            // The comparer throws for a parameter that is neither a position, a bet sizing nor in
            // its fixed list, but only once two parameters are compared.
            list.Sort(new StatParameterPriorityComparer());
            string parametersText = list.AggregateToStr("; ").Trim();
            return $"{statName} [{parametersText}]";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReplaceParameters(string statName, IEnumerable<string> parameters)
        {
            return SetParameters(RemoveParameters(statName), parameters);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReplaceParameters(string statName, string parameters)
        {
            // Unlike the list overload, this one neither sorts nor skips empty input, so an empty
            // string still produces " []".
            return RemoveParameters(statName).Trim() + " [" + parameters + "]";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string AddParameter(string statName, string parameter)
        {
            List<string> parameters = GetParameters(statName);
            parameters.Add(parameter);

            statName = RemoveParameters(statName);

            return SetParameters(statName, parameters);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string AddSuffix(string statName, string suffix)
        {
            if (statName == null)
                return suffix;

            // A suffix is inserted before the parameters: "3Bet [IP]" with "-Call" becomes
            // "3Bet-Call [IP]".
            int bracketIndex = statName.IndexOf(" [", StringComparison.Ordinal);

            if (bracketIndex != -1)
                return statName.Insert(bracketIndex, suffix);

            return statName + suffix;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string AddAction(string statName, ActionTypes action)
        {
            // Every ActionTypes name, plus "Limp", "Donk" and "CBet", with duplicates removed by
            // Union.
            IEnumerable<string> ends = EnumHelper.GetValues<ActionTypes>().Select((ActionTypes x) => x.ToString()).Union(new List<string>
            {
                "Limp",
                "Donk",
                "CBet"
            });

            // If the bare name already ends in an action word, the new action is joined with "-";
            // otherwise it is appended directly.
            if (statName != null && ends.Any((string x) => RemoveParameters(statName).Trim().EndsWith(x.ToString())))
                return AddSuffix(statName, "-" + action);

            return AddSuffix(statName, action.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string AddStreet(string statName)
        {
            // A name already ending in a separator gets only a space. Otherwise the first street
            // gets ": " and later ones " | ", so "VPIP" becomes "VPIP: " and "Flop: CBet" becomes
            // "Flop: CBet | ". The colon test here looks at the whole string, parameters included.
            if (RemoveParameters(statName).Trim().EndsWith("|") || RemoveParameters(statName).Trim().EndsWith(":"))
                return AddSuffix(statName, " ");

            return AddSuffix(statName, statName.Contains(":") ? " | " : ": ");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveDuplicatePars(string statName)
        {
            // Duplicates are exact matches after trimming. Distinct keeps the first occurrence,
            // and the survivors are re-sorted by SetParameters.
            return ReplaceParameters(statName, GetParameters(statName).Distinct<string>());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SortParameters(string statName)
        {
            if (string.IsNullOrEmpty(statName))
                throw new ArgumentException("Value cannot be null or empty.", nameof(statName));

            List<string> list = GetParameters(statName)?
                .OrderByDescending((string x) => x, new StatParameterPriorityComparer())
                .ToList<string>();
            // A name without parameters is returned unchanged.
            if (list != null && list.Count > 0)
                return ReplaceParameters(statName, list);

            return statName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string AddSpaceAfter(string str, string statName)
        {
            // Adds a space after every occurrence of str, then collapses doubled spaces, so "a,b"
            // and "a, b" both become "a, b". A single Replace pass turns three spaces into two,
            // not one.
            return statName.Replace(str, str + " ").Replace("  ", " ");
        }
    }
}

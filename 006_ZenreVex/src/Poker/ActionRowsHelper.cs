/*
 * Maps action stamps (strings built from the letters F, C, R, X and B) to preflop or postflop row
 * enum values, spells them out as action types or words, and compares rows by prefix. Row
 * conversion first cuts a stamp to its first three letters and then looks it up in one of two
 * fixed tables. The static constructor fills the two public row lists before any member of the
 * class is used.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    public static class ActionRowsHelper
    {
        /// <summary>
        /// Filled once by the static constructor from the PostflopActionRows values, with None
        /// passed to NotEqual.
        /// </summary>
        public static readonly List<PostflopActionRows> AvailablePostflopRowsExceptNone;
        public static readonly List<PreflopActionRows> AvailablePreflopRowsExceptNone;

        /// <summary>
        /// Preflop stamps are one to three letters from F, C and R, plus a lone X. There are no B
        /// entries, so any stamp starting with B fails the preflop lookup.
        /// </summary>
        private static readonly Dictionary<string, PreflopActionRows> PreflopRowsByStamp = new Dictionary<string, PreflopActionRows>
        {
            ["F"] = PreflopActionRows.F,
            ["C"] = PreflopActionRows.C,
            ["CF"] = PreflopActionRows.CF,
            ["CC"] = PreflopActionRows.CC,
            ["CR"] = PreflopActionRows.CR,
            ["CCF"] = PreflopActionRows.CCF,
            ["CCC"] = PreflopActionRows.CCC,
            ["CCR"] = PreflopActionRows.CCR,
            ["CRF"] = PreflopActionRows.CRF,
            ["CRC"] = PreflopActionRows.CRC,
            ["CRR"] = PreflopActionRows.CRR,
            ["R"] = PreflopActionRows.R,
            ["RF"] = PreflopActionRows.RF,
            ["RC"] = PreflopActionRows.RC,
            ["RR"] = PreflopActionRows.RR,
            ["RCF"] = PreflopActionRows.RCF,
            ["RCC"] = PreflopActionRows.RCC,
            ["RCR"] = PreflopActionRows.RCR,
            ["RRF"] = PreflopActionRows.RRF,
            ["RRC"] = PreflopActionRows.RRC,
            ["RRR"] = PreflopActionRows.RRR,
            ["X"] = PreflopActionRows.X
        };

        /// <summary>
        /// Extends the preflop set with stamps led by X or B. That gives 41 keys against 22 preflop
        /// keys.
        /// </summary>
        private static readonly Dictionary<string, PostflopActionRows> PostflopRowsByStamp = new Dictionary<string, PostflopActionRows>
        {
            ["F"] = PostflopActionRows.F,
            ["C"] = PostflopActionRows.C,
            ["CF"] = PostflopActionRows.CF,
            ["CC"] = PostflopActionRows.CC,
            ["CR"] = PostflopActionRows.CR,
            ["CCF"] = PostflopActionRows.CCF,
            ["CCC"] = PostflopActionRows.CCC,
            ["CCR"] = PostflopActionRows.CCR,
            ["CRF"] = PostflopActionRows.CRF,
            ["CRC"] = PostflopActionRows.CRC,
            ["CRR"] = PostflopActionRows.CRR,
            ["R"] = PostflopActionRows.R,
            ["RF"] = PostflopActionRows.RF,
            ["RC"] = PostflopActionRows.RC,
            ["RR"] = PostflopActionRows.RR,
            ["RCF"] = PostflopActionRows.RCF,
            ["RCC"] = PostflopActionRows.RCC,
            ["RCR"] = PostflopActionRows.RCR,
            ["RRF"] = PostflopActionRows.RRF,
            ["RRC"] = PostflopActionRows.RRC,
            ["RRR"] = PostflopActionRows.RRR,
            ["X"] = PostflopActionRows.X,
            ["XF"] = PostflopActionRows.XF,
            ["XC"] = PostflopActionRows.XC,
            ["XR"] = PostflopActionRows.XR,
            ["XCF"] = PostflopActionRows.XCF,
            ["XCC"] = PostflopActionRows.XCC,
            ["XCR"] = PostflopActionRows.XCR,
            ["XRF"] = PostflopActionRows.XRF,
            ["XRC"] = PostflopActionRows.XRC,
            ["XRR"] = PostflopActionRows.XRR,
            ["B"] = PostflopActionRows.B,
            ["BF"] = PostflopActionRows.BF,
            ["BC"] = PostflopActionRows.BC,
            ["BR"] = PostflopActionRows.BR,
            ["BCF"] = PostflopActionRows.BCF,
            ["BCC"] = PostflopActionRows.BCC,
            ["BCR"] = PostflopActionRows.BCR,
            ["BRF"] = PostflopActionRows.BRF,
            ["BRC"] = PostflopActionRows.BRC,
            ["BRR"] = PostflopActionRows.BRR
        };

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PreflopActionRows ToPreflopActionRow(this string actionStamp)
        {
	        // Declared before the checks so that TryGetValue can write into it.
	        PreflopActionRows result;
            // Null, empty or whitespace-only stamps give None instead of throwing.
            if (string.IsNullOrWhiteSpace(actionStamp))
                return PreflopActionRows.None;

            // Only the first three letters count, so "CRRC" becomes "CRR" and returns CRR. The
            // default dictionary comparer is case-sensitive, so "crr" is not found.
            if (actionStamp.Length > 3) actionStamp = actionStamp.Substring(0, 3);
            if (PreflopRowsByStamp.TryGetValue(actionStamp, out result)) return result;

            // Any longer X stamp collapses to X. For example, "XCRF" truncates to "XCR", misses
            // the table, and still returns X.
            if (actionStamp.StartsWith("X")) return PreflopActionRows.X;

            // Reached for stamps such as "B" or "CRX". The message shows the truncated stamp, not
            // the caller's original.
            throw new System.InvalidOperationException(string.Format("Can't convert actionStamp '{0}' to PreflopActionRow", actionStamp));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PostflopActionRows ToPostflopActionRow(this string actionStamp)
        {
	        PostflopActionRows result;

            // Same blank-input rule as the preflop conversion.
            if (string.IsNullOrWhiteSpace(actionStamp))
            {
                return PostflopActionRows.None;
            }

            if (actionStamp.Length > 3)
            {
                // "BRRC" becomes "BRR" here, so longer histories map to their three-letter row.
                actionStamp = actionStamp.Substring(0, 3);
            }

            if (PostflopRowsByStamp.TryGetValue(actionStamp, out result))
            {
                return result;
            }

            // Unlike the preflop path, there is no X fallback, so "XX" throws here.
            throw new System.InvalidOperationException(string.Format("Can't convert actionStamp '{0}' to PostflopActionRow", actionStamp));
        }

        /// <summary>
        /// This is an iterator, so nothing runs until it is enumerated. The whole stamp is walked
        /// without truncation, so "XCRR" yields four actions. Unknown letters are skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Collections.Generic.IEnumerable<ActionTypes> ActionStampToActionTypes(string actionStamp)
        {
            foreach (char c in actionStamp)
            {
                if (c == 'X') yield return ActionTypes.Check;
                if (c == 'B') yield return ActionTypes.Bet;
                if (c == 'F') yield return ActionTypes.Fold;
                if (c == 'C') yield return ActionTypes.Call;
                if (c == 'R') yield return ActionTypes.Raise;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ActionStampToFullActionsString(string actionStamp)
        {
            // Starts as null; concatenating onto null acts like concatenating onto an empty
            // string.
            string result = null;

            foreach (char c in actionStamp)
            {
                if (c == 'X') result += "Check";
                if (c == 'B') result += "Bet";
                if (c == 'F') result += "Fold";
                if (c == 'C') result += "Call";
                if (c == 'R') result += "Raise";
                // A space follows every character, including unrecognised ones. "XR" builds "Check
                // Raise " before CutLastChar is applied.
                result += " ";
            }

            return result.CutLastChar();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool StartsWith(this PreflopActionRows row, PreflopActionRows subRow)
        {
            // Compares enum names, so it only works while the names spell their stamps.
            // CRR.StartsWith(CR) is true, CR.StartsWith(CRR) is false, and every row starts with
            // itself.
            return row.ToString().StartsWith(subRow.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool StartsWith(this PostflopActionRows row, PostflopActionRows subRow)
        {
            // Same name-prefix rule for postflop rows. For example, BRC.StartsWith(BR) is true.
            return row.ToString().StartsWith(subRow.ToString());
        }

        /// <summary>
        /// Runs once, before first access to any static member of the class.
        /// </summary>
        static ActionRowsHelper()
        {
            AvailablePostflopRowsExceptNone = EnumHelper.GetValues<PostflopActionRows>().NotEqual(PostflopActionRows.None).ToList();
            // Built the same way as the postflop list, with None passed to NotEqual.
            AvailablePreflopRowsExceptNone = EnumHelper.GetValues<PreflopActionRows>().NotEqual(PreflopActionRows.None).ToList();
        }
    }
}

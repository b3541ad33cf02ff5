/*
 * Holds the choices made in a mass-clone dialog and derives the name for each cloned filter. The
 * choices come in two modes: cloning by parameters, or cloning by a custom filter.
 * GetNewFilterName tests CloneByCustomFilter first, so that mode wins if both flags are set, and
 * it throws if neither flag is set. In custom mode the new name is built from an optional prefix,
 * substring replacement and suffix. In parameter mode, a description of every parameter that
 * differs from its default is appended.
 */
using ZenreVex.Common;
using ZenreVex.Poker;
using ZenreVex.Model;
using System;

namespace ZenreVex.PopupHudEditor
{
    public class MassCloneDialogResult
    {
        // clone using filter parameters
        public bool CloneByParameters;
        public Positions PlayerPosition;
        public Positions VillainPosition;
        public Range EffStackOnFirstActionRange;
        public bool IsEffStackAmongVpiped;
        public bool IsEffStacksizeInBB;
        public Range InitialStacksizeRange;
        public bool IsInitialStacksizeInBB;
        public Range PlayersCount;
        public bool ApplyDisplayConditions;

        // OR clone using other filter
        public bool CloneByCustomFilter;
        public Filter CustomFilter;

        // AND add specific suffix if
        public bool AddPrefix => !string.IsNullOrWhiteSpace(Prefix);
        public bool AddSuffix => !string.IsNullOrWhiteSpace(Suffix);
        /// <summary>
        /// Replacement needs both a non-blank search string and a non-blank replacement, so a
        /// substring cannot be replaced with an empty value.
        /// </summary>
        public bool ReplaceString => !string.IsNullOrWhiteSpace(SubstringToReplace) && !string.IsNullOrWhiteSpace(ReplaceStringValue);
        public string Suffix;
        public string Prefix;
        public string SubstringToReplace;
        public string ReplaceStringValue;
        public bool OverwriteExistingFiltersWithSameName;

        public string GetNewFilterName(string name)
        {
            if (CloneByCustomFilter)
            {
                if (AddPrefix || AddSuffix || ReplaceString)
                {
                    // Null parts interpolate as empty. For example, with Prefix "X ", name "BTN
                    // steal", "BTN" replaced by "CO" and Suffix " v2", the result is "X CO steal
                    // v2".
                    return $"{(AddPrefix ? Prefix : null)}{(ReplaceString ? name.Replace(SubstringToReplace, ReplaceStringValue) : name)}{(AddSuffix ? Suffix : null)}";
                }

                // With no prefix, suffix or replacement, the clone would keep the original name,
                // so this mode requires at least one of them.
                throw new InvalidOperationException($"Trying to get NewNameFunc when {nameof(MassCloneDialogViewModel)} has validation errors");
            }
            else if (CloneByParameters)
            {
                // adj starts as null; += on null yields just the appended text, and name + null is
                // name, so all-default parameters leave the name unchanged.
                string adj = null;

                if (PlayerPosition != Positions.None && PlayerPosition != Positions.Any)
                {
                    adj = " " + PlayerPosition.ToStringRepresentation();
                }
                if (VillainPosition != Positions.None && VillainPosition != Positions.Any)
                {
                    // The villain part is appended even when the player position was skipped,
                    // giving a name ending in " vs " plus the villain position.
                    adj += " vs " + VillainPosition.ToStringRepresentation();
                }
                if (!EffStackOnFirstActionRange.IsZeroToInf)
                {
                    // The unit follows the range: "bb" when the flag is set, otherwise "M".
                    adj += ", eff stack " + EffStackOnFirstActionRange.ToStringRounded() + (IsEffStacksizeInBB ? "bb" : "M");
                }
                if (!InitialStacksizeRange.IsZeroToInf)
                {
                    adj += ", stack " + InitialStacksizeRange.ToStringRounded() + (IsInitialStacksizeInBB ? "bb" : "M");
                }
                if (!PlayersCount.IsFrom2To10)
                {
                    adj += ", players " + PlayersCount.ToStringRounded();
                }

                return name + adj;
            }
            else
            {
                throw new InvalidOperationException($"Mass clone dialog result both {nameof(CloneByParameters)} and {nameof(CloneByCustomFilter)} are false");
            }


        }
    }
}

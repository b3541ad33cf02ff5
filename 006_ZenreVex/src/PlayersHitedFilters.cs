/*
 * Plain data holders: a nickname paired with its list of hit filter integers, and one street's
 * flags, details, action rows and action hash lists.
 */
using System;
using System.Collections.Generic;
using ActionInFilterRow = ZenreVex.Model.ActionRow;

namespace ZenreVex
{
    public class PlayersHitedFilters
    {
		public String Nickname = "";
		public List<int> HitedFilters = new List<int>();

        /// <summary>
        /// Stores the passed list reference itself, not a copy, so later changes the caller makes
        /// to that list show up here.
        /// </summary>
        public PlayersHitedFilters(String nickname, List<int> hitedFilters)
        {
            Nickname = nickname;
            HitedFilters = hitedFilters;
        }
    }

    public class StreetInFilter
    {
        public ZenreVex.Poker.Streets Street;
        public bool IsLastStreet = false;
        public bool HasAction = false;
        public ZenreVex.Model.StreetDetails StreetDetails;
        /// <summary>
        /// Unlike the two hash lists, both action lists start null until something assigns them.
        /// </summary>
        public List<ActionInFilterRow> ActionsCase; 
        public List<ActionInFilterRow> ActionsOpp;
        public List<String> HitActionHashes = new List<string>();
        public List<String> OppActionHashes = new List<string>();
        // needed to optimize filters with >=2 opponnents in one street.
        public bool CheckOppsIsNotRequired = false;
    }
}

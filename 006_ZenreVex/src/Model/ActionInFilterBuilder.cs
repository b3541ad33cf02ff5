/*
 * Builds an ActionInFilter through a fluent chain in which every property getter and method sets
 * one field on the single held filter and returns the builder itself, so calls read like
 * Villain.Raise.With(par, value).Build(). Calls that set the same field overwrite each other, so
 * Player followed by Villain leaves IsPlayersAction false, and Raise followed by Call leaves the
 * type as Call. Build runs no checks and fills no defaults, so a field never set keeps whatever a
 * new ActionInFilter starts with.
 */
#region

using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Poker;

#endregion

namespace ZenreVex.Model
{
    public class ActionInFilterBuilder
    {
        #region Fields

        /// <summary>
        /// The one filter that every chained call changes and that Build hands back.
        /// </summary>
        private ActionInFilter _action = new ActionInFilter();

        #endregion

        #region Properties

        /// <summary>
        /// Reading this property is what changes state, so even a bare read of Villain marks the
        /// action as not the player's.
        /// </summary>
        public ActionInFilterBuilder Villain
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                _action.IsPlayersAction = false;
                return this;
            }
        }

        public ActionInFilterBuilder Player
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                _action.IsPlayersAction = true;
                return this;
            }
        }
        
        /// <summary>
        /// The action-type properties share one Type field, so only the last one used in a chain
        /// takes effect.
        /// </summary>
        public ActionInFilterBuilder Raise
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                _action.Type = ActionTypes.Raise;
                return this;
            }
        }

        public ActionInFilterBuilder Call
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                _action.Type = ActionTypes.Call;
                return this;
            }
        }

        public ActionInFilterBuilder Fold
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                _action.Type = ActionTypes.Fold;
                return this;
            }
        }

        public ActionInFilterBuilder Bet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                _action.Type = ActionTypes.Bet;
                return this;
            }
        }

        public ActionInFilterBuilder Check
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                _action.Type = ActionTypes.Check;
                return this;
            }
        }

        #endregion

        #region Public methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilterBuilder With(ActionParameters par, double value)
        {
            // Values are stored under ActionParameters keys; ActionParametersHelper later reads
            // flags as true only when a value is within 1e-06 of 1, and pairs Left/Right keys into
            // ranges.
            _action.Pars.AddOrSet(par, value);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilterBuilder PlayerId(int id)
        {
            _action.PlayerId = id;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilter Build()
        {
            // A chain may end here at any point; Type, IsPlayersAction and PlayerId are not
            // required to be set first.
            return _action;
        }

        #endregion
    }
}

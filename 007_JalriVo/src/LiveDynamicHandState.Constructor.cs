using System.Collections.Generic;
using System.Linq;

namespace JalriVo
{
    public partial class LiveDynamicHandState
    {
        /// <summary>
        /// Per-street state of each seat, keyed by nickname.
        /// </summary>
        public Dictionary<string, LiveDynamicSeatState> SeatStates;

        /// <summary>
        /// Starts on preflop with no folds and one seat state per seat of the initial state.
        /// </summary>
        public LiveDynamicHandState(StartHandLive initialState)
        {
            this.initialState = initialState;
            this.Street = Street.Preflop;
            this.FoldedPlayers = new HashSet<string>();
            this.SeatStates = initialState.Seats.ToDictionary(x => x.Nickname,
                x => new LiveDynamicSeatState { SeatNmb = x.SeatNmb, Nickname = x.Nickname });
        }
    }
}

namespace ZenreVex.Replayer
{
    /// <summary>
    /// A replayed hand moved from one state to another (a step forward when isForward); listeners
    /// read the state reached.
    /// </summary>
    public class ReplayerHandStateChangedEventArgs
    {
        public ReplayerHandStateChangedEventArgs(ReplayerHandState oldState, ReplayerHandState newState, bool isForward)
        {
            NewState = newState;
        }

        public ReplayerHandState NewState { get; }
    }
}

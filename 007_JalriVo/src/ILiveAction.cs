namespace JalriVo
{
    /// <summary>
    /// One event of a live hand (start, action, deal, summary, shown cards, end).
    /// </summary>
    public interface ILiveAction
    {
        ILiveAction Clone();
    }

    /// <summary>
    /// A live action that can check its own data; Verify throws InvalidOperationException on bad data.
    /// </summary>
    public interface IVerifiableLiveAction : ILiveAction
    {
        void Verify();
    }

    /// <summary>
    /// One message of captured table data for a hand, as LiveDataFlowManager receives it.
    /// </summary>
    public interface ILiveData
    {
        long GameNumber { get; }

        /// <summary>
        /// True for the message that starts a hand; it must come first for its hand number.
        /// </summary>
        bool IsStartingHandData { get; }
    }
}

using System.Collections.Generic;

namespace JalriVo.LiveActions
{
    /// <summary>
    /// Turns the data messages of one hand into live actions, one message at a time.
    /// </summary>
    public interface IHandLiveActionConveter<T>
    {
        IEnumerable<ILiveAction> HandleStateChange(T liveData);

        /// <summary>
        /// Throws when the data does not belong to the hand this converter handles.
        /// </summary>
        void Verify(T liveData);

        List<T> GetProcessedMessages();
    }

    /// <summary>
    /// Makes a new converter for each hand.
    /// </summary>
    public interface IHandLiveActionConverterFactory<T>
    {
        IHandLiveActionConveter<T> Create();
    }

    /// <summary>
    /// Finishes the collected actions of a hand (amounts, all-in flags, returned bets) before they are used.
    /// </summary>
    public interface ILiveActionPostProcessor
    {
        LiveHandActions Process(LiveHandActions liveActions);
    }
}

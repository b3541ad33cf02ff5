/*
 * Turns a stream of live data for many hands into per-hand lists of live actions, with one
 * converter and one action list per game number. A hand's starting data creates its converter and
 * action list; later data for that hand is checked by the converter and its new actions are added
 * to the list. Data for a hand with no converter is ignored. Every read and write of the two
 * dictionaries happens under one lock, and RemoveFromCache drops both entries for a hand together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalriVo.LiveActions;

namespace JalriVo
{
public class LiveDataFlowManager<T> where T : ILiveData
{
    /// <summary>
    /// Accumulated actions per game number; it gets an entry in the same step as the converter
    /// dictionary below.
    /// </summary>
    private Dictionary<long, LiveHandActions> allLiveActionsByHandId = new Dictionary<long, LiveHandActions>();

    private Dictionary<long, IHandLiveActionConveter<T>> liveActionConveterByHandId = new Dictionary<long, IHandLiveActionConveter<T>>();

    private readonly IHandLiveActionConverterFactory<T> converterFactory;

    /// <summary>
    /// Guards both dictionaries, so converter calls for any hand never overlap with each other.
    /// </summary>
    private object lockObject = new object();

    public LiveDataFlowManager(IHandLiveActionConverterFactory<T> converterFactory)
    {
        this.converterFactory = converterFactory;
    }
        /// <summary>
        /// Returns null when the hand was never started or was already removed from the cache.
        /// </summary>
        public List<T> GetProcessedMessages(long gameNumber)
        {
            lock(lockObject)
            { 
                IHandLiveActionConveter<T> converter;
                if (liveActionConveterByHandId.TryGetValue(gameNumber, out converter))
                {
                    return converter.GetProcessedMessages();
                }
            }

            return null;
        }

    public LiveHandActions HandleLiveData(T liveData, out bool actionsChanged)
    {
        long gameNumber = liveData.GameNumber;

        lock(lockObject)
        { 
            // Only starting data may create a hand's state; a second start for the same game
            // number is rejected rather than resetting the hand.
            if (liveData.IsStartingHandData)
            {
                if (liveActionConveterByHandId.ContainsKey(gameNumber))
                {
                    throw new InvalidOperationException(string.Format("Converter for hand #{0} already exists", gameNumber));
                }
                if (allLiveActionsByHandId.ContainsKey(gameNumber))
                {
                    throw new InvalidOperationException("Has already received some liveActions for hand #" + gameNumber);
                }

                // The converter is registered before it handles the starting data, so if
                // HandleStateChange throws, the converter stays registered but no action list is
                // stored.
                IHandLiveActionConveter<T> converter = converterFactory.Create();
                liveActionConveterByHandId.Add(gameNumber, converter);

                var receivedLiveActions = converter.HandleStateChange(liveData).ToList();

                var handActions = new LiveHandActions()
                    .Add(receivedLiveActions);

                allLiveActionsByHandId.Add(gameNumber, handActions);

                // actionsChanged is true only when this call produced at least one action, not
                // when earlier actions exist.
                actionsChanged = receivedLiveActions.Count > 0;
                // The dictionary keeps its own LiveHandActions; the caller gets what Clone
                // returns.
                return handActions.Clone();
            }

            IHandLiveActionConveter<T> liveActionConverter;
            if (liveActionConveterByHandId.TryGetValue(gameNumber, out liveActionConverter))
            {
                // Verify runs on each non-starting message before its actions are taken, so a
                // message it rejects by throwing adds nothing to the list.
                liveActionConverter.Verify(liveData);

                var receivedLiveActions = liveActionConverter.HandleStateChange(liveData).ToList();

                LiveHandActions alreadyReceivedActions = allLiveActionsByHandId[gameNumber];
                alreadyReceivedActions.Add(receivedLiveActions);

                actionsChanged = receivedLiveActions.Count > 0;

                return alreadyReceivedActions.Clone();
            }

            // Non-starting data for an unknown or already removed hand is dropped without an
            // error.
            actionsChanged = false;
            return null;

        } 
    }

        public void RemoveFromCache(long gameNumber)
        {
            lock(lockObject)
            { 
                allLiveActionsByHandId.Remove(gameNumber);
                liveActionConveterByHandId.Remove(gameNumber);
            }
        }
    }
}

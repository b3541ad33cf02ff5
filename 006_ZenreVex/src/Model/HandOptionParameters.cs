/*
 * Keys of a filter's hand conditions. The Left and Right names come in pairs for one quantity:
 * ante, big blind, chip sum and players in hand.
 */
namespace ZenreVex.Model
{
    /// <summary>
    /// Keys of the hand conditions of a filter (Filter.HandOptions).
    /// </summary>
    public enum HandOptionParameters
    {
        /// <summary>
        /// Values are implicit, from 0 for AnteLeft to 26 for SomebodyPostedBlindsOutOfQueue, so
        /// inserting or reordering members renumbers the ones after.
        /// </summary>
        AnteLeft,
        AnteRight,
        BBHiddenRight,
        BBLeft,
        BBRight,
        BuyInHiddenRight,
        ChipsumLeft,
        ChipsumRight,
        FishOnBB,
        FishOnSB,
        FishOnSBorBB,
        HasNoStraddle,
        HasStraddle,
        HeroOnBb,
        HeroOnSB,
        HeroOnSBOrBB,
        HeroOnStraddle,
        IsFishOnStraddle,
        IsHoldem,
        IsOmaha,
        IsRegOnStraddle,
        IsZoom,
        PlayersInHandLeft,
        PlayersInHandRight,
        PlayersPosition,
        RegsOnBlinds,
        SomebodyPostedBlindsOutOfQueue
    }
}

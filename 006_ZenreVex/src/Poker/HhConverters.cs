namespace ZenreVex.Poker
{
    /// <summary>
    /// The converters that turn a room's own hand history format into one the parser reads; a
    /// room names its converters with HhConvertersAttribute.
    /// </summary>
    public enum HhConverters
    {
        PlanetConverter,
        KingsConverter,
        PokerMasterPrivateConverter
    }
}

using ZenreVex.Model;

namespace ZenreVex.DataView.HandList
{
    public static class FocusedPlayerProviderFactory
    {
        /// <summary>
        /// The hero in hero's statistics mode; otherwise the player (or alias) the data are about.
        /// </summary>
        public static IFocusedPlayerProvider FromContext(StatisticsViewData data, StatisticsViewContext context)
        {
            if (context.IsHerosStatisticsMode)
                return new SingleFocusedPlayerProvider(context.HeroPlayer);

            return new PlayerAliasKeyFocusedPlayerProvider(data.PlayerAliasKey);
        }
    }
}

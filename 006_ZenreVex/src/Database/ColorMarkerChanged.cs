using Microsoft.Practices.Prism.Events;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>Published after the user has set the color marker of a player or of a player alias.</summary>
    public class ColorMarkerChanged : CompositePresentationEvent<ColorMarkerChangedEventArgs>
    {
    }

    public class ColorMarkerChangedEventArgs
    {
        public PlayerAliasKey PlayerAliasKey;

        public ColorMarker ColorMarker;

        public ColorMarkerChangedEventArgs(int aliasId, ColorMarker colorMarker)
        {
            PlayerAliasKey = PlayerAliasKey.FromAlias(aliasId);
            ColorMarker = colorMarker;
        }

        public ColorMarkerChangedEventArgs(NicknameRoom player, ColorMarker colorMarker)
        {
            PlayerAliasKey = PlayerAliasKey.FromSinglePlayer(player);
            ColorMarker = colorMarker;
        }
    }
}

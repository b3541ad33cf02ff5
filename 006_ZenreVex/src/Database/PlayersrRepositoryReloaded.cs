using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Database
{
    /// <summary>Published after the players repository has reloaded its players.</summary>
    public class PlayersrRepositoryReloaded : CompositePresentationEvent<PlayersRepository>
    {
    }
}

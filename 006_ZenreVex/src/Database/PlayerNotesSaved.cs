using Microsoft.Practices.Prism.Events;
using ZenreVex.DataModel;

namespace ZenreVex.Database
{
    /// <summary>Published after a player's or an alias's notes have been saved.</summary>
    public class PlayerNotesSaved : CompositePresentationEvent<PlayerNotes>
    {
    }
}

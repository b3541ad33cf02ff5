using Microsoft.Practices.Prism.Events;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>Published after the notes a player has on one statistic (filter) have been saved.</summary>
    public class NotesOnStatSaved : CompositePresentationEvent<NotesSavedEventArgs>
    {
    }

    public class NotesSavedEventArgs
    {
        public PlayerAliasKey Player;

        public PlayerNotes PlayerNotes;

        public int FilterId;
    }
}

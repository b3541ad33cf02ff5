using System;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Database
{
    /// <summary>
    /// Adds a one-click note (text, hand or both) to a player's or alias's notes under a note
    /// group and saves them.
    /// </summary>
    public class QuickNotesService
    {
        public void AddQuickNote(PlayerAliasKey player, NoteGroup noteGroup, string text, Hand hand)
        {
            PlayerNotes playerNotes = PlayerAliasNotesProvider.GetNotes(player);
            playerNotes.Notes.Add(new Note
            {
                Id = Guid.NewGuid(),
                NoteGroupId = noteGroup.Id,
                NoteGroupName = noteGroup.Title,
                NoteBoxData = NotesHelper.CreateNoteBoxData(text, hand, player),
                DateWritten = DateTime.Now
            });
            PlayerAliasNotesProvider.SaveNotes(playerNotes);
        }
    }
}

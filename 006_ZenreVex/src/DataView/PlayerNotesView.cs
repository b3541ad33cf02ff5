/*
 * Builds a vertical stack with one NotesContainerManualView per note group. Each container gets
 * the notes that NotesHelper selects for that group from the player's stored notes under the given
 * context.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The player's notes to read and write, one container per note group.
    /// </summary>
    public class PlayerNotesView : StackPanel
    {
        public PlayerNotesView(PlayerAliasKey player, GameTypeOption gameType, IEnumerable<NoteGroup> noteGroups, StatisticsViewContext context)
        {
            // Falls back to an empty list when there are no stored notes, so every group still
            // gets a container.
            List<Note> notes = PlayerAliasNotesProvider.GetNotes(player)?.Notes ?? new List<Note>();

            foreach (var noteGroup in noteGroups)
            {
                Children.Add(new NotesContainerManualView(
                    noteGroup.Title,
                    noteGroup.Id,
                    NotesHelper.GetNotesToShow(noteGroup.Title, noteGroup.Id, notes, context).ToList(),
                    player,
                    double.PositiveInfinity,
                    double.PositiveInfinity));
            }
        }
    }
}

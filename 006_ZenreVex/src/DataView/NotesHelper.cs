/*
 * Helpers for player notes. One builds a single-paragraph FlowDocument from note text and an
 * optional hand view, then converts it into NoteBoxData for the player in focus. The other lazily
 * filters a note list down to the notes that a given note group should show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class NotesHelper
	{
		public static NoteBoxData CreateNoteBoxData(string text, Hand hand, PlayerAliasKey playerInFocus)
		{
			var doc = new System.Windows.Documents.FlowDocument();
			var paragraph = new System.Windows.Documents.Paragraph();
			doc.Blocks.Add(paragraph);

			if (text != null)
			{
				paragraph.Inlines.Add(new System.Windows.Documents.Run(text));
			}

			if (hand != null)
			{
				// A line break is added only when both text and hand are present, so that the hand
				// view starts on its own line.
				if (text != null)
				{
					paragraph.Inlines.Add(new System.Windows.Documents.LineBreak());
				}

				// If the player in focus is not found in the hand, HandView receives a null
				// nickname.
				string heroNickname = hand.FindPlayer(playerInFocus)?.Nickname;
				paragraph.Inlines.Add(new System.Windows.Documents.InlineUIContainer(new HandView(hand, heroNickname)));
			}

			return new NoteDocumentConverter(playerInFocus).Convert(doc);
		}

		public static IEnumerable<Note> GetNotesToShow(string noteGroupName, Guid noteGroupId, List<Note> notes, StatisticsViewContext context)
		{
			// Filled at most once, on the first name-only match. Because the method is an
			// iterator, that happens during enumeration, not when it is called.
			List<NotesContainer> notesContainers = null;
			// Only notes with FilterId 0 are considered. Notes attached to a stat filter never
			// appear here.
			IEnumerable<Note> personalNotes = notes.Where(x => x.FilterId == 0);
			foreach (var note in personalNotes)
			{
				// Example: a note whose NoteGroupId differs but whose NoteGroupName equals
				// noteGroupName is shown only when its group id matches no container in either
				// profile.
				if (note.NoteGroupId == noteGroupId)
				{
					yield return note;
				}
				else if (note.NoteGroupName == noteGroupName && !context.IsEditorsPreview)
				{
					if (notesContainers == null)
					{
						// The HUD profile is optional and yields an empty list when absent. Union
						// drops duplicate containers.
						notesContainers = context.PopupProfile.Popup.GetAllNotesContainers()
							.Union(context.HudProfile?.Popup.GetAllNotesContainers() ?? new List<NotesContainer>()).ToList();
					}

					// A note matched only by group name is skipped when its own group is a notes
					// container in the popup or HUD profile (it shows there).
					if (notesContainers.All(x => x.Id != note.NoteGroupId))
					{
						yield return note;
					}
				}
			}
		}
	}
}

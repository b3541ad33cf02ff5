using System;
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows.Markup;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Database
{
	/// <summary>
	/// Writes a quick note chosen from the quick notes menu: a new note of the group that holds
	/// the text and, when there is one, the hand after it.
	/// </summary>
	public class QuickNotesService
	{
		public void AddQuickNote(PlayerAliasKey player, NoteGroup noteGroup, string text, Hand hand)
		{
			var paragraph = new Paragraph(new Run(text));
			var document = new FlowDocument(paragraph);
			var data = new NoteBoxData { NotedHands = new List<NotedHand>() };
			if (hand?.HH != null)
			{
				data.NotedHands.Add(new NotedHand
				{
					Hh = hand.HH.ToString(),
					OffsetIndex = document.ContentStart.GetOffsetToPosition(paragraph.ContentEnd)
				});
			}
			data.DocumentsXaml = XamlWriter.Save(document);

			PlayerNotes notes = PlayerAliasNotesProvider.GetNotes(player);
			notes.Notes.Add(new Note
			{
				Id = Guid.NewGuid(),
				NoteGroupId = noteGroup.Id,
				NoteGroupName = noteGroup.Title,
				NoteBoxData = data,
				DateWritten = DateTime.Now
			});
			PlayerAliasNotesProvider.SaveNotes(notes);
		}
	}
}

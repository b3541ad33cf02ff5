/*
 * Event data for a note made on a hand: a tag Guid, a note group id and the note text.
 */
using System;

namespace ZenreVex.DataView
{
	public class HandNotedEventArgs
	{
		public Guid TagGuid;

		public int NoteGroupId;

		public string NoteText;
	}
}

using System;
using Common;
using ProtoBuf;

namespace ZenreVex.DataView
{
	/// <summary>
	/// How notes look: font sizes and colours of the text, dates, background, separators and the
	/// marker shown on stats that have notes.
	/// </summary>
	[Serializable]
	[ProtoContract]
	[ConfigAttribute]
	[ViewModel(typeof(ZenreVex.Config.ConfigNotesViewModel))]
	public class ConfigNotes : SingleFileObject<ConfigNotes>
	{
		private static ConfigNotes instance;

		public static ConfigNotes I => instance ?? (instance = new ConfigNotes().Load());

		[ProtoMember(1)]
		public double NotesFontSize;

		[ProtoMember(2)]
		public string NotesForeground;

		[ProtoMember(3)]
		public double DateFontSize;

		[ProtoMember(4)]
		public string DateForeground;

		[ProtoMember(5)]
		public string Background;

		[ProtoMember(6)]
		public string SeparatorBrush;

		[ProtoMember(7)]
		public string StatNoteMarkerBrush;
	}
}

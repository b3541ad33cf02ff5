using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// The look of notes: font sizes and colours (colour strings, as BrushCache reads them) of the
    /// note text, its date, the background, the separator and the stat-note marker.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigNotesViewModel))]
    public class ConfigNotes : SingleFileObject<ConfigNotes>
    {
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

        private static ConfigNotes _instance;

        public static ConfigNotes I
        {
            get { return _instance ?? (_instance = new ConfigNotes().Load()); }
        }
    }
}

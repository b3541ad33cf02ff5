/*
 * Persisted settings for the editor's font dialog. They hold the templated font flag, its id, and
 * the last FontOptions applied, all stored through protobuf-net member tags.
 */
using Common;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.PopupHudEditor {
    [ProtoContract]
    public class ConfigEditorFontDialog : SingleFileObject<ConfigEditorFontDialog> {
        private static ConfigEditorFontDialog _instance;

        [ProtoMember(1)] public bool IsLastAppliedTemplatedFont = false;

        [ProtoMember(2)] public int LastAppliedTemplatedFontId = -1;

        [ProtoMember(3)] public FontOptions LastAppliedFont = null;

        /// <summary>
        /// Lazily loaded on first access. Afterwards the same cached instance is returned.
        /// </summary>
        public static ConfigEditorFontDialog I => _instance ?? (_instance = new ConfigEditorFontDialog().Load());
    }
}

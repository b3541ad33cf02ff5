/*
 * Persisted settings for the editor's border dialog. They record whether the last border applied
 * was templated, its id, and any custom BorderOptions, serialized by protobuf-net tags.
 */
using Common;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.PopupHudEditor {
    [ProtoContract]
    public class ConfigEditorBorderDialog : SingleFileObject<ConfigEditorBorderDialog> {
        private static ConfigEditorBorderDialog _instance;

        [ProtoMember(1)] public bool IsLastAppliedTemplatedBorder = false;

        [ProtoMember(2)] public int LastAppliedTemplatedBorderId = -1;

        [ProtoMember(3)] public BorderOptions LastAppliedCustomBorder = null;

        /// <summary>
        /// Load is called once, on first access, and the resulting object is then reused for every
        /// later read.
        /// </summary>
        public static ConfigEditorBorderDialog I => _instance ?? (_instance = new ConfigEditorBorderDialog().Load());
    }
}

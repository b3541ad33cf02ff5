/*
 * Persisted settings that remember the background last applied in the editor's background dialog.
 * The choice is either a templated background id or a custom cell background. The fields are
 * serialized with protobuf-net member tags 1 to 3.
 */
using Common;
using ZenreVex.Common;
using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor {
    [ProtoContract]
    public class ConfigEditorBackgroundDialog : SingleFileObject<ConfigEditorBackgroundDialog> {
        private static ConfigEditorBackgroundDialog _instance;

        [ProtoMember(1)] public bool IsLastAppliedTemplatedBackground = false;

        /// <summary>
        /// Starts at -1 until a value is assigned or loaded.
        /// </summary>
        [ProtoMember(2)] public int LastAppliedTemplatedBackgroundId = -1;

        [ProtoMember(3)] public CellBackground LastAppliedCustomBackground = null;

        /// <summary>
        /// Creates and loads the shared instance on first access only. Later reads return the
        /// cached object, so Load runs once per process.
        /// </summary>
        public static ConfigEditorBackgroundDialog I => _instance ?? (_instance = new ConfigEditorBackgroundDialog().Load());
    }
}

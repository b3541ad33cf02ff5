/*
 * Keeps the filter editor window's layout settings (tree collapsed flag and panel widths) as one
 * protobuf-serialized object shared through I; callers set fields and then call Save.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.FilterEditor
{
    [Serializable, ProtoBuf.ProtoContract]
    public class ConfigFilterEditorWindow : global::Common.SingleFileObject<ConfigFilterEditorWindow>
    {
        [ProtoBuf.ProtoMember(1)]
        public bool IsFitersTreeCollapsed;

        [ProtoBuf.ProtoMember(2)]
        public double FiltersTreeWidth;

        [ProtoBuf.ProtoMember(3)]
        public double ActionDetailsPanelWidth;

        #region Factory
        private static ConfigFilterEditorWindow instance;
        
        public static ConfigFilterEditorWindow I
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The result of Load on a new object is cached on first access, so every later
                // read returns that same object.
                return instance ?? (instance = new ConfigFilterEditorWindow().Load());
            }
        }
        #endregion
    }
}

using System.Collections.Generic;
using Common;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// The colours last chosen in the colour picker, newest first.
    /// </summary>
    [ProtoContract]
    public class ConfigColorPicker : SingleFileObject<ConfigColorPicker>
    {
        private static ConfigColorPicker instance;
        public static ConfigColorPicker I
        {
            get { return instance ?? (instance = new ConfigColorPicker().Load()); }
        }

        [ProtoMember(1)]
        public List<string> LastSelection = new List<string>();

        /// <summary>
        /// Moves the colour to the front, so each colour stands once.
        /// </summary>
        public void AddToLastSelection(string color)
        {
            LastSelection.Remove(color);
            LastSelection.Insert(0, color);
        }
    }
}

/*
 * Serializable note macro holding its text, default note group and group id.
 */
using ZenreVex.Config;
using System;
using System.Resources;

namespace CalsaLia.Statistics.UserOptions
{
    [Serializable]
    public class NoteMacro 
    {
        public string Text;
        public string DefaultNoteGroup;
        public int MacroGroupId;
    }
}

/*
 * Custom attribute carrying English and Russian descriptions plus prefixes for detailed
 * descriptions; it has no logic.
 */
using System;

namespace CalsaLia.Common
{
    public class MultiLangDescriptionAttribute : Attribute
    {
        public string EngDes { get; set; }
        public string RusDes { get; set; }
        public string EngDetailedDesPrefix { get; set; }
        public string RusDetailedDesPrevix { get; set; }
    }
}

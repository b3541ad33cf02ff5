using System;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Config;

namespace ZenreVex.Model
{
    /// <summary>
    /// A badge shown for players that meet its condition: either an image from the images folder
    /// or a short text.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class Badge : MultiEntity
    {
        /// <summary>
        /// File name only; the file lies in the images folder.
        /// </summary>
        [ProtoMember(1)]
        public string ImageFileName;

        [ProtoMember(2)]
        public string Text;

        [ProtoMember(3)]
        public bool IsText;

        [ProtoMember(4)]
        public BorderOptions Border;

        [ProtoMember(5)]
        public string Background;

        [ProtoMember(6)]
        public FontOptions FontOptions;

        /// <summary>
        /// The condition a player must meet to get the badge.
        /// </summary>
        [ProtoMember(7)]
        public StatisticalExpression StatisticalExpression;

        public string ImageFilePath => Directories.Images + @"\" + ImageFileName;
    }
}

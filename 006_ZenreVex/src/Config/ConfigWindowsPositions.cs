using System;
using System.Windows;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// ProtoMember numbers identify saved data, so Placements must keep tag 1 for existing files to
    /// load.
    /// </summary>
    [Serializable, ProtoContract]
    public class ConfigWindowsPositions : SingleFileObject<ConfigWindowsPositions>
    {
        private static ConfigWindowsPositions _i;

        public static ConfigWindowsPositions I
        {
            // Loaded from its file on first access and reused after that.
            get { return _i ?? (_i = new ConfigWindowsPositions().Load()); }
        }

        [ProtoMember(1)]
        public SerializableDictionary<string, string> Placements;

        public ConfigWindowsPositions()
        {
            Placements = new SerializableDictionary<string, string>();
        }

        public string GetPlacement(string wndTitle)
        {
            // The lookup is by exact key (the window's type name); null when none is stored.
            return this.Placements.GetValue(wndTitle);
        }

        public void SetPlacement(string wndTitle, string placement)
        {
            // Replaces any placement already stored for the same title.
            this.Placements.AddOrSet(wndTitle, placement);
        }
    }

    [Serializable]
    public struct RECT
    {
        public int Left;        // x position of upper-left corner
        public int Top;         // y position of upper-left corner
        public int Right;       // x position of lower-right corner
        public int Bottom;      // y position of lower-right corner

        public RECT(int left, int top, int right, int bottom)
        {
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }
    }

    [Serializable]
    public struct POINT
    {
        public int X;
        public int Y;

        public POINT(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }
    };
}

using System;

namespace ZenreVex.Live
{
    /// <summary>
    /// Keeps the hand history text of a finished live hand.
    /// </summary>
    public interface ILiveHandsSaver
    {
        void SaveLiveHh(string hh, DateTime datePlayer, string tableName, string roomName);
    }
}

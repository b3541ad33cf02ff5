using ClientServerCommon;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Reads a room's table window title.
    /// </summary>
    public interface ITableTitleDataHelper
    {
        TableTitleData GetData(string tableTitle);
    }
}

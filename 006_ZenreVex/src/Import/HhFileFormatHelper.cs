using ZenreVex.Import.Providers.HandsFromFiles;

namespace ZenreVex.Import
{
    public static class HhFileFormatHelper
    {
        /// <summary> Whether the file is of a kind hand histories are imported from. </summary>
        public static bool HasSupportedHhFileFormat(string file)
        {
            return HandHistoryFilesHelper.HasHandHistoryFileExtension(file);
        }
    }
}

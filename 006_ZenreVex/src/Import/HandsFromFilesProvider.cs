using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZenreVex.Import.Providers.HandsFromFiles;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// The hand-history files of a folder, its subfolders included, and the hands kept one per file.
    /// </summary>
    public static class HandsFromFilesProvider
    {
        public static IEnumerable<string> GetHhFiles(string directory)
        {
            return Directory.GetFiles(directory, "*", SearchOption.AllDirectories).Where(HandHistoryFilesHelper.HasHandHistoryFileExtension);
        }

        /// <summary> The folder's hand-history files except the clients' temporary ones. </summary>
        public static IEnumerable<string> GetHhFilesExcludingTempData(string directory)
        {
            return GetHhFiles(directory).Where(x => !x.Contains(@"\History\TempData\"));
        }

        /// <summary> The file read as one hand and light-parsed; nothing when it can't be parsed. </summary>
        public static IEnumerable<HandLightParseResult> GetHandsLightFromFile(string file)
        {
            var hand = ParseLightHelper.ParseLightOrCatch(File.ReadAllText(file));
            if (hand != null)
                yield return hand;
        }

        /// <summary> Each file of the folder read as one hand; null where a hand can't be parsed. </summary>
        public static IEnumerable<Hand> GetHandsFromDirectory(string directory)
        {
            return Directory.GetFiles(directory, "*", SearchOption.AllDirectories).Select(x => Hand.FromHandHistory(File.ReadAllText(x)));
        }
    }
}

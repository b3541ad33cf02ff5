using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.Import.Providers.HandsFromFiles;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// The hand-history files of a folder, its subfolders included, and the hands they hold.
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

        /// <summary>
        /// The file's hands light-parsed, each in the file's order; a hand that can't be parsed is
        /// left out (ParseLightOrCatch logs it), and a file without any hand is reported in the log.
        /// </summary>
        public static IEnumerable<HandLightParseResult> GetHandsLightFromFile(string file)
        {
            string text = File.ReadAllText(file);
            bool any = false;
            foreach (string hh in SplitHands(text))
            {
                var hand = ParseLightHelper.ParseLightOrCatch(hh);
                if (hand == null)
                    continue;
                any = true;
                yield return hand;
            }

            if (!any)
                LogSessions.Import.LogExceptionUnique("in HandsFromFilesProvider.GetHandsLightFromFile", new HandParsingException("No hand history in " + file, text));
        }

        /// <summary>
        /// The hands of each file of the folder, parsed and processed; null where a hand can't be
        /// parsed or processed (both are logged).
        /// </summary>
        public static IEnumerable<Hand> GetHandsFromDirectory(string directory)
        {
            foreach (string hh in Directory.GetFiles(directory, "*", SearchOption.AllDirectories).SelectMany(x => SplitHands(File.ReadAllText(x))))
            {
                Hand hand;
                try
                {
                    hand = Hand.FromHandHistory(hh);
                }
                catch (HandProcessingException)
                {
                    hand = null;
                }
                yield return hand;
            }
        }

        /// <summary>
        /// The hands of a hand-history file: the rooms write one hand after another, with blank
        /// lines between them; iPoker's XML games come each with the session's general.
        /// </summary>
        public static IEnumerable<string> SplitHands(string text)
        {
            // iPoker's files are XML: a session's general, then its games.
            if (text.Contains("<game gamecode="))
            {
                foreach (string game in IPokerArchiveHelper.SplitGames(text))
                    yield return game;
                yield break;
            }

            var hand = new StringBuilder();
            foreach (string line in text.GetStrokes())
            {
                if (line.Trim('\uFEFF', ' ', '\t', '\r').Length > 0)
                    hand.Append(line).Append('\n');
                else if (hand.Length > 0)
                {
                    yield return hand.ToString();
                    hand.Clear();
                }
            }

            if (hand.Length > 0)
                yield return hand.ToString();
        }
    }
}

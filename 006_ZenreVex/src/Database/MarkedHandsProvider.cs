/*
 * Keeps marked poker hands as text files, one per hand, in a subfolder per room under the
 * marked-hands directory. It also keeps their game numbers in an in-memory set for quick lookups.
 * Load fills that set from the file names found there, so it should run before IsHandMarked is
 * relied on. Mark and Unmark each work under one lock: they write or delete the file, publish an
 * event through the shared event aggregator, and update the set. GetMarkedHands reads the hands
 * back from disk rather than from the set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Gurock.SmartInspect;

namespace ZenreVex.Database
{
    public class MarkedHandsProvider : IMarkedHandsProvider
    {
        #region Fields

        private readonly object locker = new object();
        /// <summary>
        /// Holds game numbers only, without the room, so the same number in two rooms shares one
        /// entry.
        /// </summary>
        private readonly HashSet<long> markedGameNumbers = new HashSet<long>();

        #endregion

        #region Methods

        public MarkedHandsProvider Load()
        {
            if (Directory.Exists(PathsProvider.MarkedHandsDir))
            {
                // Searches subfolders too, because each room's files sit in their own folder.
                Directory.GetFiles(PathsProvider.MarkedHandsDir, "*", SearchOption.AllDirectories).ForEach(AddMarkedHandFromFile);
            }

            return this;
        }

        public IEnumerable<Hand> GetMarkedHands()
        {
            lock (locker)
            {
                if (Directory.Exists(PathsProvider.MarkedHandsDir))
                {
                    var hands = HandsFromFilesProvider.GetHandsFromDirectory(PathsProvider.MarkedHandsDir).NotNull()
                        .ToList();

                    hands.SortBy(x => DateTime.Now - x.DatePlayed);

                    return hands;
                }

                return Enumerable.Empty<Hand>();
            }
        }

        public void Unmark(Hand hand)
        {
            lock (locker)
            {
                FileHelper.RemoveIfExists(GetMarkedHandFileFullName(hand.GameNumber, hand.Room));
                EventAggregator.GetEvent<HandUnmarked>().Publish(hand);

                markedGameNumbers.Remove(hand.GameNumber);
            }
        }

        public void Mark(Hand hand)
        {
            if (hand == null)
            {
                throw new ArgumentNullException("hand");
            }

            lock (locker)
            {
                DirectoryHelper.CreateIfNotExists(MarkedHandsDirForRoom(hand.Room));


                File.WriteAllText(GetMarkedHandFileFullName(hand.GameNumber, hand.Room), hand.HHString);

                EventAggregator.GetEvent<HandMarked>().Publish(hand);

                markedGameNumbers.Add(hand.GameNumber);
            }
        }

        public bool IsHandMarked(Hand hand)
        {
            // Reads the set without the lock and reflects only what Load found or this instance
            // marked or unmarked since.
            return markedGameNumbers.Contains(hand.GameNumber);
        }

        private string GetMarkedHandFileFullName(long gameNumber, Rooms room)
        {
            // Example: game 123 in room X gives MarkedHandsDir\X\123.txt.
            return MarkedHandsDirForRoom(room) + @"\" + gameNumber + ".txt";
        }

        private string MarkedHandsDirForRoom(Rooms room)
        {
            return PathsProvider.MarkedHandsDir + @"\" + room;
        }

        private void AddMarkedHandFromFile(string fileName)
        {
            long gameNumber = default(long);

            // A file whose name, with ".txt" removed, is not a number is skipped. No lock is taken
            // here.
            if (!long.TryParse(new FileInfo(fileName).Name.Remove(".txt"), out gameNumber))
            {
                return;
            }

            markedGameNumbers.Add(gameNumber);
        }
        #endregion
    }
}

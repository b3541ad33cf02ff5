/*
 * Serializes a player's per-game-type filter statistics into a binary map and reads single filters
 * back without loading the whole map. The map opens with an int header: its own byte length, the
 * total byte length of all records, then one triple per game type of id, absolute stream position
 * of its block and block byte length. Each block holds fixed 28-byte records ordered by filter id.
 * ReadMap finds the game type's triple by a linear scan of the header, and GetStatData then
 * binary-searches that block, seeking through GetUshort and GetStatAtPos.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.DataModel;

namespace ZenreVex.Database
{
    public class PsdStatMapHelper
    {
        /// <summary>
        /// Bytes per record: 2 for the filter id, 4 each for Cases and Opportunities, 2 each for
        /// five counters, and 4 each for ActionProfit and AmountWon, totalling 28.
        /// </summary>
        private const int Filter_Data_Size = 28;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] GetMapBytes(PlayerStatisticsData psd)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                WriteMap(psd, ms);
                return ms.ToArray();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteMap(PlayerStatisticsData psd, Stream stream)
        {
            int startPosition = (int) stream.Position;
            // Two ints plus three per game type; with two game types this is 8 + 24 = 32 bytes, so
            // intIndex has 8 entries.
            int indexSize = 8 + 12 * psd.GameTypeDatas.Count;
            var intIndex = new int[indexSize / 4];
            intIndex[0] = indexSize;

            // The header space is skipped first and filled in last, because block positions and
            // sizes are known only once the blocks are written.
            stream.Seek(indexSize, SeekOrigin.Current);
            int i = 0;
            int filtersSize = 0;
            foreach (KeyValuePair<int, GameTypeStatData> kp in psd.GameTypeDatas)
            {
                int gameTypeId = kp.Key;
                var gameTypeStatData = kp.Value;

                intIndex[2 + i*3] = gameTypeId;
                // The stored position is absolute in the stream, not relative to startPosition,
                // which is why the reader seeks from SeekOrigin.Begin.
                intIndex[2 + i * 3 + 1] = (int)stream.Position;

                int filterDataSize = 0;
                var filtersData = gameTypeStatData.FiltersData
                    .Select(x => new Tuple<ushort, StatData>(x.Key, x.Value)).ToList();
                // Records are ordered by filter id so that GetStatData's binary search can find
                // them.
                filtersData.SortBy(x => x.Item1);
                foreach (var filterData in filtersData)
                {
                    stream.Write(BitConverter.GetBytes(filterData.Item1), 0, 2);

                    stream.Write(BitConverter.GetBytes(filterData.Item2.Cases), 0, 4);
                    stream.Write(BitConverter.GetBytes(filterData.Item2.Opportunities), 0, 4);
                    stream.Write(BitConverter.GetBytes(filterData.Item2.VsHeroCases), 0, 2);
                    stream.Write(BitConverter.GetBytes(filterData.Item2.VsHeroOpps), 0, 2);
                    stream.Write(BitConverter.GetBytes(filterData.Item2.WonHandCases), 0, 2);
                    stream.Write(BitConverter.GetBytes(filterData.Item2.WentToSdCases), 0, 2);
                    stream.Write(BitConverter.GetBytes(filterData.Item2.WonHandAtSdCases), 0, 2);
                    stream.Write(BitConverter.GetBytes(filterData.Item2.ActionProfit), 0, 4);
                    stream.Write(BitConverter.GetBytes(filterData.Item2.AmountWon), 0, 4);
                    filtersSize += Filter_Data_Size;
                    // filtersSize totals every block for header slot 1, while filterDataSize
                    // covers only this game type's block; three filters give 84 bytes.
                    filterDataSize += Filter_Data_Size;
                }
                intIndex[2 + i * 3 + 2] = filterDataSize;
                i++;
            }
            intIndex[1] = filtersSize;

            // Going back writes the finished header over the skipped space; afterwards the stream
            // sits just past the header, not at the end of the blocks.
            stream.Seek(startPosition, SeekOrigin.Begin);
            byte[] bytes = intIndex.SelectMany(x => BitConverter.GetBytes(x)).ToArray();
            stream.Write(bytes, 0, bytes.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<ushort, StatData> ReadMap(Stream stream, int gameTypeId, List<ushort> filtersShortIds)
        {
            // Expects the stream positioned at the start of a map. A size of 8 or less means no
            // game-type triples, so null is returned.
            int size = stream.ReadInt();
            if (size <= 8) return null;
            int blockPos = -1;
            int filtersSize = 0;
            // Skips the total records size, which lookups do not need.
            stream.Seek(4, SeekOrigin.Current);
            for (int i = 0; i < size - 8; i += 12)
            {
                if (gameTypeId == stream.ReadInt())
                {
                    blockPos = stream.ReadInt();
                    filtersSize = stream.ReadInt();
                    break;
                }
                // On a mismatch, this triple's position and length ints are skipped to reach the
                // next id.
                stream.Seek(8, SeekOrigin.Current);
            }
            // Null means the game type is absent; an empty dictionary means it exists but none of
            // the requested ids matched.
            if (blockPos == -1) return null;
            var stats = new Dictionary<ushort, StatData>();

            // Distinct keeps Dictionary.Add from throwing when the caller lists an id twice; ids
            // that are not found are left out of the result.
            foreach (ushort shortId in filtersShortIds.Distinct())
            {
                var sd = GetStatData(shortId, stream, blockPos, filtersSize);
                if (sd != null) stats.Add(shortId, sd);
            }
            return stats;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static StatData GetStatData(ushort shortId, Stream stream, int blockPos, int filtersSize)
        {
            stream.Seek(blockPos, SeekOrigin.Begin);
            int l = 0;
            // The record count minus one is the last index; an empty block gives r = -1, so the
            // loop never runs.
            int r = filtersSize/Filter_Data_Size - 1;
            while (l <= r)
            {
                int m = (l + r)/2;
                ushort id = GetUshort(m, blockPos, stream);
                if (id == shortId)
                {
                    return GetStatAtPos(m, blockPos, stream);
                }
                if (shortId < id)
                {
                    r = m - 1;
                }
                else
                {
                    l = m + 1;
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ushort GetUshort(int i, int blockPos, Stream stream)
        {
            // Record i begins at blockPos + i * 28 and starts with its 2-byte filter id.
            stream.Seek(blockPos + i * Filter_Data_Size, SeekOrigin.Begin);
            return stream.ReadUshort();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static StatData GetStatAtPos(int i, int blockPos, Stream stream)
        {
            // Skipping the id leaves 26 bytes whose offsets mirror WriteMap's write order: ints at
            // 0 and 4, five 2-byte counters from 8 to 16, and floats at 18 and 22.
            stream.Seek(blockPos + i * Filter_Data_Size + 2, SeekOrigin.Begin);
            byte[] buf = new byte[Filter_Data_Size - 2];
            stream.Read(buf, 0, Filter_Data_Size - 2);
            return new StatData
            {
                Cases = BitConverter.ToInt32(buf, 0),
                Opportunities = BitConverter.ToInt32(buf, 4),
                VsHeroCases = BitConverter.ToUInt16(buf, 8),
                VsHeroOpps = BitConverter.ToUInt16(buf, 10),
                WonHandCases = BitConverter.ToUInt16(buf, 12),
                WentToSdCases = BitConverter.ToUInt16(buf, 14),
                WonHandAtSdCases = BitConverter.ToUInt16(buf, 16),
                ActionProfit = BitConverter.ToSingle(buf, 18),
                AmountWon = BitConverter.ToSingle(buf, 22)
            };
        }
    }
}

/*
 * Gives the share of a sit-and-go prize pool paid to a finishing place, by room and table size.
 * The static constructor fills a per-room table of place and percentage rows before first use, and
 * GetPrizePercentage reads that table after two rule-based shortcuts. Heads-up tables pay the
 * winner everything, and double-or-nothing tables split evenly among the top half. Any room, table
 * size or place without a row pays 0.
 */
using System.Collections.Generic;
using System.Linq;
using Common;

namespace ZenreVex.Poker
{
    public class TournamentStructureProvider
    {
        /// <summary>
        /// One row of a room's payout table: the fraction of the pool paid to Place at a table of
        /// TableSize seats.
        /// </summary>
        class PrizeCategory
        {
            public readonly int TableSize;
            public readonly int Place;
            public readonly double Percentage;

            public PrizeCategory(int tableSize, int place, double percentage)
            {
                TableSize = tableSize;
                Place = place;
                Percentage = percentage;
            }
        }

        /// <summary>
        /// Keyed by room; within each list, the rows for one table size add up to 1, for example 9
        /// seats pay 0.5, 0.3 and 0.2.
        /// </summary>
        private static Dictionary<Rooms, List<PrizeCategory>> prizes;
        
        public static double GetPrizePercentage(Rooms room, HandTournamentInfo info, int place)
        {
            // Heads-up is handled before the lookup, so no room table needs a 2-seat row, and the
            // winner takes the whole pool.
            if (info.TableSize == 2)
            {
                if (place == 1) return 1;
                return 0;
            }
            if (info.IsDoubleOrNothing)
            {
                // двойной шанс
                if (place <= info.TableSize/2)
                {
                    // Each paid place gets an equal fraction of the pool: at 10 seats, places 1 to
                    // 5 each get 2/10 = 0.2. With an odd seat count, integer division rounds the
                    // cutoff down, so 9 seats pays places 1 to 4 at 2/9 each.
                    return 2.0/info.TableSize;
                }
                return 0;
            }

            // If no list comes back for the room, nothing is paid.
            var prizeCategories = prizes.GetValue(room);
            if (prizeCategories == null)
            {
                return 0;
            }

            // Matches on both seat count and place, so an unpaid place or an unlisted table size,
            // such as place 4 at 9 seats, finds no row and gives null.
            double? percentage = prizeCategories.FirstOrDefault(x => x.TableSize == info.TableSize && x.Place == place)?.Percentage;
            if (percentage == null)
            {
                return 0;
            }
            return percentage.GetValueOrDefault();
        }
        
        /// <summary>
        /// Runs once, before the class is first used, so prizes is filled before GetPrizePercentage
        /// reads it.
        /// </summary>
        static TournamentStructureProvider()
        {
            prizes = new Dictionary<Rooms, List<PrizeCategory>>
            {
                {
                    Rooms.PokerStars, new List<PrizeCategory>
                    {
                        new PrizeCategory(3, 1, 1),
                        new PrizeCategory(6, 2, 0.35),
                        new PrizeCategory(6, 1, 0.65),
                        new PrizeCategory(9, 1, 0.5),
                        new PrizeCategory(9, 2, 0.3),
                        new PrizeCategory(9, 3, 0.2)
                    }
                },
                {
                    Rooms.PartyPoker, new List<PrizeCategory>
                    {
                        new PrizeCategory(3, 1, 1),
                        new PrizeCategory(6, 2, 0.4),
                        new PrizeCategory(6, 1, 0.6),
                        new PrizeCategory(10, 1, 0.5),
                        new PrizeCategory(10, 2, 0.3),
                        new PrizeCategory(10, 3, 0.2)
                    }
                },
                {
                    Rooms.Pacific, new List<PrizeCategory>
                    {
                        new PrizeCategory(3, 1, 1),
                        new PrizeCategory(9, 1, 0.5),
                        new PrizeCategory(9, 2, 0.3),
                        new PrizeCategory(9, 3, 0.2),
                        new PrizeCategory(10, 1, 0.5),
                        new PrizeCategory(10, 2, 0.3),
                        new PrizeCategory(10, 3, 0.2),
                    }
                },
                {
                    Rooms.IPoker, new List<PrizeCategory>
                    {
                        new PrizeCategory(3, 1, 1),
                        new PrizeCategory(6, 2, 0.3),
                        new PrizeCategory(6, 1, 0.7),
                        new PrizeCategory(9, 1, 0.5),
                        new PrizeCategory(9, 2, 0.3),
                        new PrizeCategory(9, 3, 0.2),
                    }
                },
                {
                    Rooms.WinningPokerNetwork, new List<PrizeCategory>
                    {
                        new PrizeCategory(3, 1, 1),
                        new PrizeCategory(6, 2, 0.35),
                        new PrizeCategory(6, 1, 0.65),
                        new PrizeCategory(9, 1, 0.5),
                        new PrizeCategory(9, 2, 0.3),
                        new PrizeCategory(9, 3, 0.2),
                    }
                },
                {
                    Rooms.Winamax, new List<PrizeCategory>
                    {
                        new PrizeCategory(3, 1, 1),
                        new PrizeCategory(5, 2, 0.35),
                        new PrizeCategory(5, 1, 0.65),
                        new PrizeCategory(6, 2, 0.35),
                        new PrizeCategory(6, 1, 0.65),
                        new PrizeCategory(10, 1, 0.5),
                        new PrizeCategory(10, 2, 0.3),
                        new PrizeCategory(10, 3, 0.2),
                        new PrizeCategory(9, 1, 0.5),
                        new PrizeCategory(9, 2, 0.3),
                        new PrizeCategory(9, 3, 0.2),
                    }
                }
            };
        }
    }
}

using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Replayer.Chips
{
    /// <summary>
    /// Turns a bet or pot amount into the replayer profile's chips, and the chips into stacks.
    /// </summary>
    public static class ChipHelper
    {
        /// <summary>
        /// The chips that make up the amount, the biggest first, as many of each as fit; a rest
        /// smaller than the smallest chip is not shown. Example: 37.5 with chips 25, 5, 1 gives
        /// 25, 5, 5, 1, 1 (and a rest of 0.5).
        /// </summary>
        public static List<ReplayerChip> GetChips(double amount, List<ReplayerChip> chips)
        {
            var result = new List<ReplayerChip>();
            decimal rest = (decimal)amount;
            foreach (var chip in chips.OrderByDescending(x => x.Value))
            {
                decimal value = (decimal)chip.Value;
                int count = (int)decimal.Floor(rest / value);
                result.AddRange(Enumerable.Repeat(chip, count));
                rest -= count * value;
            }

            return result;
        }

        /// <summary>
        /// Stacks of one chip value each, at most maxChipsInHeap high, in the order of the chips;
        /// chips that would need more than maxHeaps stacks are left out.
        /// </summary>
        public static List<List<ReplayerChip>> GetChipHeaps(List<ReplayerChip> chips, int maxHeaps, int maxChipsInHeap)
        {
            var heaps = new List<List<ReplayerChip>>();
            foreach (var chip in chips)
            {
                var heap = heaps.LastOrDefault();
                if (heap == null || heap.Count >= maxChipsInHeap || !heap[0].Value.Equals(chip.Value))
                {
                    if (heaps.Count == maxHeaps)
                        break;
                    heap = new List<ReplayerChip>();
                    heaps.Add(heap);
                }

                heap.Add(chip);
            }

            return heaps;
        }
    }
}

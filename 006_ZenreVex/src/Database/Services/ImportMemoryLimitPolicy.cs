/*
 * Decides whether an import has hit its memory limit from two figures: available memory and used
 * memory. It returns true when available memory falls below _minAvailableMb or below 200, or when
 * one of five tiers matches. In the tiers, the less memory is available, the less used memory it
 * takes to trigger. Checks run in order and the first match returns.
 */
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Database.Services
{
    public class ImportMemoryLimitPolicy : IMemoryLimitReachedPolicy
    {
        private readonly float _minAvailableMb;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsOutOfMemoryLimit(float availableMemoryMb, float usedMemoryMb)
        {
            // The field is compared with available memory here, so it acts as the least free memory
            // allowed before the import pauses.
            if (availableMemoryMb < _minAvailableMb)
            {
                return true;
            }

            // Worked example: with available 800 and used 3200, this tier misses because 800 is
            // not below 500, and the next tier hits because 800 < 1000 and 3200 > 3000. With used
            // 2500 instead, every tier misses.
            if (availableMemoryMb < 500 && usedMemoryMb > 1500)
            {
                return true;
            }

            if (availableMemoryMb < 1000 && usedMemoryMb > 3000)
            {
                return true;
            }

            if (availableMemoryMb < 2000 && usedMemoryMb > 5000)
            {
                return true;
            }

            if (availableMemoryMb < 3000 && usedMemoryMb > 6000)
            {
                return true;
            }
            
            if (availableMemoryMb < 4000 && usedMemoryMb > 7000)
            {
                return true;
            }

            // This floor applies whatever the used memory is; for example, available 150 with used
            // 100 returns true.
            if (availableMemoryMb < 200)
            {
                return true;
            }

            return false;
        }
    }
}

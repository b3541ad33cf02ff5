/*
 * Reports import progress in hands, as a percentage against an expected total when one is set and
 * as a text line with the processed count, speed and any duplicates.
 */
using Common;
using ZenreVex.Properties;
using System.Runtime.CompilerServices;

namespace ZenreVex.Import
{
    public class LightImportFromHandsObserver : LightImportObserver
    {
        /// <summary>
        /// A value of zero or less means the total is unknown.
        /// </summary>
        public int HandsToImportCount { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public override double ProgressPercents
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Without a known total, progress stays at 0 and jumps to 100 only once completed.
                if (HandsToImportCount <= 0)
                    return IsCompleted ? 100 : 0;

                // Multiplying by 100d first keeps floating-point division, so 50 of 200 gives 25.
                return 100d * HandsProcessedCount / HandsToImportCount;
            }
        }

        public override string ProgressDetails
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The duplicates part appears only when DuplicatesCount is above zero, because a
                // null in interpolation adds nothing.
                if (HandsToImportCount > 0)
                    return $"{HandsProcessedCount}/{HandsToImportCount} {MainWindow.Hands}, {Speed.Rounded(0)} {MainWindow.HandsPerSecond}{(DuplicatesCount > 0 ? $", {DuplicatesCount} {MainWindow.Duplicates}" : null)}";

                return $"{HandsProcessedCount} {MainWindow.Hands}, {Speed.Rounded(0)} {MainWindow.HandsPerSecond}{(DuplicatesCount > 0 ? $", {DuplicatesCount} {MainWindow.Duplicates}" : null)}";
            }
        }
    }
}

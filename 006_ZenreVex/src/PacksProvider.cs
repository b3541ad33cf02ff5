using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex
{
    /// <summary>
    /// The key and IV that locked pack entities are encrypted with (and the pair used before
    /// them), and the ids of the packs this client has in use, sent with every server request.
    /// </summary>
    public class PacksProvider
    {
        public static readonly byte[] Key = new byte[32]; // key placeholder
        public static readonly byte[] IV = new byte[16]; // init vector placeholder

        public static readonly byte[] KeyObsolete = new byte[32]; // key placeholder
        public static readonly byte[] IVObsolete = new byte[16]; // init vector placeholder

        public static List<string> UsedPacksIds = new List<string>();

        /// <summary>
        /// Adds the packs of the locked entities loaded to UsedPacksIds (the list the requests'
        /// header holds); run once the repositories are loaded, before the first request.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReadUsedPacksIds()
        {
            UsedPacksIds.AddRange(LockedEntities().Select(x => x.PackId).Distinct().Except(UsedPacksIds).ToList());
        }

        /// <summary>
        /// The name the pack's entities carry, or its id when none of them is loaded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetPackName(string packId)
        {
            return LockedEntities().FirstOrDefault(x => x.PackId == packId)?.PackName ?? packId;
        }

        /// <summary>
        /// The locked ones of the kinds that packs are made of (LockConfig locks filters, stats, HUD
        /// and pop-up profiles).
        /// </summary>
        private static IEnumerable<MultiEntity> LockedEntities()
        {
            return Workflow.Get<Repository<Filter>>().ListObjectsThreadSafe.Cast<MultiEntity>()
                .Concat(Workflow.Get<Repository<ExpressionStat>>().ListObjectsThreadSafe)
                .Concat(Workflow.Get<Repository<HudProfile>>().ListObjectsThreadSafe)
                .Concat(Workflow.Get<Repository<PopupProfile>>().ListObjectsThreadSafe)
                .Where(x => x.IsLocked);
        }
    }
}

using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf.Meta;
using ZenreVex.Common;
using ZenreVex.RangeResearch;

namespace ZenreVex.Model
{
    public class ModelModule
    {
        /// <summary>
        /// Loads the saved entities of each kind from its folder and registers one repository per
        /// kind, which the entity lookups (GetEntity, Workflow.Get&lt;Repository&lt;T&gt;&gt;) use.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize()
        {
            // First: a cell's Templatable<T> takes its templates' repository once, as the first
            // profile or page holding one loads.
            RegisterRepository<Template<BorderOptions>>();
            RegisterRepository<Template<FontOptions>>();
            RegisterRepository<Template<CellBackground>>();
            RegisterRepository<Filter>();
            RegisterRepository<FilterGroup>();
            RegisterRepository<StatPage>();
            RegisterRepository<HudProfile>();
            RegisterRepository<PopupProfile>();
            RegisterRepository<PlayerTypeProfile>();
            RegisterRepository<ExpressionStat>();
            RegisterRepository<Badge>();
            RegisterRepository<RangeReport>();
            RegisterRepository<PlayerAlias>();
            // Filter.ShortId, which the statistics are stored under, reads the short ids through it.
            Workflow.RegisterInstance(new FilterIdRepository());
            UseDefaultProfiles();
        }

        /// <summary>
        /// Once the profiles are loaded: a fresh install (no profile in the folders) gets the
        /// default ones, and the game types without profiles take those their names name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UseDefaultProfiles()
        {
            if (Workflow.Get<Repository<HudProfile>>().ListObjects.Count == 0 && Workflow.Get<Repository<PopupProfile>>().ListObjects.Count == 0)
                DefaultProfiles.Create();
            ConfigGameTypes.I.TakeProfilesByName();
        }

        private static void RegisterRepository<T>() where T : MultiEntity
        {
            Workflow.RegisterInstance(new Repository<T>(new SaveLoadObjectProto(), PathsProvider.GetAbsoluteDir<T>(),
                PathsProvider.GetExtension<T>(), PathsProvider.BinDirectory).Load());
        }

        /// <summary>
        /// Builds protobuf-net's model of every saved object up front, from their common root
        /// type, so the first load of a profile or config does not pay for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadProtoMetadata()
        {
            RuntimeTypeModel.Default.Add(typeof(ProtoObject), true);
            RuntimeTypeModel.Default.CompileInPlace();
        }

        /// <summary>
        /// Deletes the entities of packs that must go when not purchased (see
        /// MultiEntity.ShouldBeRemovedIfNotPurchased) and whose pack this user has not bought.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveHighlyLockedMultiEntities<T>() where T : MultiEntity
        {
            var repository = Workflow.Get<Repository<T>>();

            foreach (T entity in repository.ListObjects
                         .Where(x => x.IsLocked && x.ShouldBeRemovedIfNotPurchased && !LicenseProvider.IsPackPurchased(x.PackId))
                         .ToList())
            {
                repository.RemoveAndDeleteObject(entity);
            }
        }
    }
}

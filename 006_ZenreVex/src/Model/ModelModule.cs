using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf.Meta;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    public class ModelModule
    {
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

using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The clone and edit commands of a cell that shows a multi-entity, by the entity's id.
    /// </summary>
    public class MultiEntityCellContentHelper<T> where T : MultiEntity
    {
        /// <summary>
        /// A copy of the entity under the same name (stored and announced by the factory); null
        /// when no entity has this id.
        /// </summary>
        public T CloneExecute(int entityId)
        {
            T entity = entityId.GetEntity<T>();
            if (entity == null)
                return null;

            return Workflow.Get<Factory<T>>().CloneObject(entity.Name, entity);
        }

        /// <summary> Opens the entity in its editor. </summary>
        public void EditExecute(int entityId)
        {
            Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(entityId.GetEntity<T>());
        }
    }
}

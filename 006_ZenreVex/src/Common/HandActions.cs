/*
 * Declares Prism composite presentation events that broadcast that an entity was saved, cloned,
 * created or deleted, or that a pool selection changed. Only the saved event restricts its payload
 * to MultiEntity.
 */
namespace ZenreVex.Common
{
    public class MultiEntitySaved<T> : Microsoft.Practices.Prism.Events.CompositePresentationEvent<T>
        where T : MultiEntity
    {
    }
    
    public class MultiEntityCloned<T> : Microsoft.Practices.Prism.Events.CompositePresentationEvent<MultiEntityClonedEventArgs<T>>
    {
    }

    public class MultiEntityCreated<T> : Microsoft.Practices.Prism.Events.CompositePresentationEvent<T>
    {
    }

    public class MultiEntityDeleted<T> : Microsoft.Practices.Prism.Events.CompositePresentationEvent<T>
    {
    }
    
    /// <summary>
    /// Payload of the cloned event, carrying both the original entity and its copy.
    /// </summary>
    public class MultiEntityClonedEventArgs<T>
    {
        public T Source;

        public T Clon;

        public MultiEntityClonedEventArgs() { }
        public MultiEntityClonedEventArgs(T source, T clon)
        {
            Source = source;
            Clon = clon;
        }
    }

    public class SelectedItemChangedInItemsPool<T> : Microsoft.Practices.Prism.Events.CompositePresentationEvent<T>
    {
    }
}

using Microsoft.Practices.Prism.Events;

namespace Common.CompositeEvents
{
    /// <summary> Published with the settings object of type T after it has been saved. </summary>
    public class SingletonChanged<T> : CompositePresentationEvent<T>
    {
    }

    /// <summary> Published by KeyValueRepository with each value it has saved. </summary>
    public class ObjectSaved<T> : CompositePresentationEvent<T>
    {
    }

    /// <summary> Published when the application is about to close. </summary>
    public class ApplicationClosing : CompositePresentationEvent<object>
    {
    }
}

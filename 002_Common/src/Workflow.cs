/*
 * A static front for the object registry, file-backed objects and a Prism event aggregator. Get<T>
 * returns the registered instance or creates and registers one. An interface is filled with a Moq
 * mock only when EnableAutoGeneration is on. The RegisterAndLoad and Save calls forward to
 * SingleFileObjectManager and keep the registry pointing at the loaded object. Clear empties the
 * registry and swaps in a new aggregator.
 */
using System;
using System.Runtime.CompilerServices;
using Moq;

namespace Common
{
    public static class Workflow
    {
        private static readonly object _lock = new object();
        /// <summary>
        /// While false, Get&lt;T&gt; of an unregistered interface returns null.
        /// </summary>
        private static bool enableAutoGeneration = false;

        public static bool EnableAutoGeneration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return enableAutoGeneration; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { enableAutoGeneration = value; }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TEventType GetEvent<TEventType>() where TEventType : Microsoft.Practices.Prism.Events.EventBase, new()
        {
            // This resolves the aggregator through the EventAggregator property, the same
            // object used by Subscribe.
            return EventAggregator.GetEvent<TEventType>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterInstance<T>(T instance)
        {
            ObjectRepository.RegisterInstance<T>(instance);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterInstance<T>(T instance, string name)
        {
            ObjectRepository.RegisterInstance<T>(instance, name);
        }


        // Lekérdezi az objektumot, exception ha nem definiált
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T GetOrThrow<T>() where T : class
        {
            // Does not take _lock or create anything; it sees only unnamed registrations.
            T instance = ObjectRepository.Get<T>();
            if (instance == null)
                throw new InvalidOperationException(string.Format("{0} is not defined in the workflow", typeof(T)));
            return instance;
        }

        // Ellenőrzi, hogy az objektum regisztrálva van-e
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInitialized<T>() where T : class
        {
            lock (_lock)
            {
                return ObjectRepository.Get<T>() != null;
            }
        }

        // Lekérdezi az objektumot, szükség esetén létrehozza
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Get<T>() where T : class
        {
            // Holding _lock across lookup, creation and registration gives threads calling Get<T>
            // for the same T one shared instance.
            lock (_lock)
            {
                T instance = ObjectRepository.Get<T>();
                if (object.Equals(instance, null))
                {
                    if (!typeof(T).IsInterface)
                    {
                        // Requires a public parameterless constructor; Activator throws otherwise,
                        // for example for an abstract class.
                        instance = (T)Activator.CreateInstance(typeof(T));
                    }
                    else
                    {
                        if (EnableAutoGeneration)
                        {
                            // A default Moq mock is loose, so its members return default values
                            // instead of throwing.
                            instance = new Mock<T>().Object;
                        }
                    }
                    // Runs even when instance stayed null, so a later Get<T> repeats the creation
                    // attempt.
                    ObjectRepository.RegisterInstance(instance);
                }
                return instance;
            }
        }


        // Lekérdezi az objektumot
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Get<T>(string name)
        {
            // A named lookup never creates anything; a missing name gives default(T).
            return ObjectRepository.Get<T>(name);
        }


        // Autószerializálás / letöltés megadása
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterPath<T>(string path, ISaveLoadObjectService saveLoadObjectService) where T : new()
        {
            // A new T() becomes the default value passed to SingleFileObjectManager.
            SingleFileObjectManager.RegisterPath<T>(path, saveLoadObjectService, new T());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterPath<T>(string path, ISaveLoadObjectService saveLoadService, T defValue)
        {
            SingleFileObjectManager.RegisterPath<T>(path, saveLoadService, defValue);
        }


        // Autószerializálás / letöltés végrehajtása
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Load<T>()
        {
            return (T)SingleFileObjectManager.Load<T>();
        }

        // Autoregisztrálás / betöltés végrehajtása
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterAndLoad<T>(string path, ISaveLoadObjectService saveLoadObjectService) where T : new()
        {
            RegisterPath<T>(path, saveLoadObjectService);
            // The path must be registered before Load<T>; the loaded object then replaces any
            // unnamed instance of T.
            RegisterInstance<T>(Load<T>());
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterAndLoad<T>(string path, ISaveLoadObjectService saveLoadObjectService, T defObj) where T : new()
        {
            RegisterPath<T>(path, saveLoadObjectService, defObj);
            RegisterInstance<T>(Load<T>());
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Save<T>() where T : class
        {
            // Goes through Get<T>, so an unregistered T is created and registered before it is
            // saved.
            SingleFileObjectManager.Save<T>(Get<T>());
        }

        // Autoszerializálás / mentés végrehajtása
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Save<T>(T obj)
        {

            SingleFileObjectManager.Save<T>(obj);

        }


        // Az új példány regisztrálása és mentése
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveNewInstance<T>(T obj)
        {
            // Registers first, so the registry already holds the object that is being saved.
            RegisterInstance<T>(obj);
            Save<T>(obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Subscribe<T, K>(Action<K> action) where T : Microsoft.Practices.Prism.Events.CompositePresentationEvent<K>, new()
        {
            // This subscribes on the EventAggregator property, the same aggregator that GetEvent
            // resolves.
            EventAggregator.GetEvent<T>().Subscribe(action);
        }

        /// <summary>
        /// Replacing this through the setter or Clear leaves existing subscriptions on the old
        /// aggregator; GetEvent and Subscribe use only the current one.
        /// </summary>
        private static Microsoft.Practices.Prism.Events.IEventAggregator eventaggregator = new Microsoft.Practices.Prism.Events.EventAggregator();

        public static Microsoft.Practices.Prism.Events.IEventAggregator EventAggregator
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return eventaggregator; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { eventaggregator = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Clear()
        {
            ObjectRepository.Clear();
            // Registered objects and event subscriptions are both dropped, and nothing is saved
            // first.
            EventAggregator = new Microsoft.Practices.Prism.Events.EventAggregator();
        }

    }

}

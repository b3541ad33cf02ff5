using System;
using System.Collections.Generic;
using System.IO;

namespace Common
{
    /// <summary>
    /// Holds, per type, the file, the save/load service and the default value that Workflow's
    /// RegisterPath sets, and loads and saves objects of that type by them.
    /// </summary>
    public static class SingleFileObjectManager
    {
        private class Registration
        {
            public string Path;
            public ISaveLoadObjectService Service;
            public object DefaultValue;
        }

        private static readonly Dictionary<Type, Registration> registrations = new Dictionary<Type, Registration>();

        public static void RegisterPath<T>(string path, ISaveLoadObjectService saveLoadService, T defValue)
        {
            lock (registrations)
                registrations[typeof(T)] = new Registration { Path = path, Service = saveLoadService, DefaultValue = defValue };
        }

        /// <summary>
        /// The object read from the registered file; the registered default when the file is missing
        /// or can't be read. A type never registered throws.
        /// </summary>
        public static object Load<T>()
        {
            Registration registration = Get<T>();
            if (!File.Exists(registration.Path))
                return registration.DefaultValue;
            object loaded = registration.Service.TryLoadObject<T>(registration.Path);
            return loaded ?? registration.DefaultValue;
        }

        public static void Save<T>(T obj)
        {
            Registration registration = Get<T>();
            string dir = Path.GetDirectoryName(registration.Path);
            if (!string.IsNullOrEmpty(dir))
                DirectoryHelper.CreateIfNotExists(dir);
            registration.Service.SaveObject(registration.Path, obj);
        }

        private static Registration Get<T>()
        {
            lock (registrations)
            {
                Registration registration;
                if (!registrations.TryGetValue(typeof(T), out registration))
                    throw new InvalidOperationException(string.Format("No path is registered for {0}", typeof(T)));
                return registration;
            }
        }
    }
}

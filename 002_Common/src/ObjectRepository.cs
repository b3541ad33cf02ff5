/*
 * Keeps one process-wide map from a type and optional name to an object, so an instance registered
 * under a type argument can be fetched later with the same one. Registering an existing key
 * replaces the old instance. Looking up a missing key returns default(T).
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Common
{
    // static - nem kell példányosítani, azonnal elérhető
    public static class ObjectRepository
    {
        /// <summary>
        /// Matched by value on both fields, so the type must be exactly the same: an object
        /// registered as a base type is not found by Get of a derived type.
        /// </summary>
        private struct key
        {
            public Type Type;
            public string Name;
        }

        // Dictionary a szolgáltatások / objektumok tárolására
        private static Dictionary<key, object> _typeInstanceMap = new Dictionary<key, object>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterInstance<T>(T instance)
        {
            RegisterInstance<T>(instance, null);
        }

        // Szolgáltatás / objektum regisztrálása
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterInstance<T>(T instance, string name)
        {
            key key = new key()
            {
                Name = name,
                Type = typeof (T),
            };
            // A later registration under the same type and name overwrites the earlier one.
            if (!_typeInstanceMap.ContainsKey(key))
                _typeInstanceMap.Add(key, instance);
            else
                _typeInstanceMap[key] = instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Get<T>()
        {
            return Get<T>(null);
        }

        // Szolgáltatás / objektum lekérése
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Get<T>(string name)
        {
            key key = new key()
            {
                Name = name,
                Type = typeof (T)
            };
            object value = null;
            _typeInstanceMap.TryGetValue(key, out value);
            if (value == null)
            {
                // Boxing default(T) lets the cast below work for value types, e.g. Get<int>() on
                // an empty map returns 0.
                value = default(T);
            }
            return (T) value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Clear()
        {
            _typeInstanceMap.Clear();
        }
    }

}

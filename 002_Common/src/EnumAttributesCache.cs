using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Common
{
    /// <summary>
    /// Caches, per enum value, the first attribute of type TAttribute found on that value's field;
    /// a value with no such attribute caches the type's default.
    /// </summary>
    public class EnumAttributesCache<TKey, TAttribute>
    {
        Dictionary<TKey, TAttribute> cache = new Dictionary<TKey, TAttribute>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TAttribute GetValue(TKey key)
        {
            // One lock covers lookup and insert, so two threads asking for the same key never both
            // reach Add, which would throw on a duplicate.
            lock (this.cache)
            {
                if (this.cache.TryGetValue(key, out TAttribute attr))
                {
                    return attr;
                }

                // GetField by name assumes key names a declared member; a value with no field of
                // that name makes GetField return null and the chain throws.
                attr = typeof(TKey)
                        .GetField(key.ToString())
                            .GetCustomAttributes()
                            .OfType<TAttribute>()
                            .FirstOrDefault();

                this.cache.Add(key, attr);

                return attr;
            }
        }
    }
}

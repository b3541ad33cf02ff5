/*
 * Finds fields marked with an attribute: GetFieldsWithAttribute filters a type's fields through
 * HasCustomAttribute, which asks IsDefined with inherit set to true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Common
{
    public static class ReflectionExtensions
    {
        /// <summary> The public instance fields of the type that carry the attribute. </summary>
        public static IEnumerable<FieldInfo> GetFieldsWithAttribute<TAttribute>(this Type type) where TAttribute : Attribute
        {
            // Private and static fields are not searched, so an attribute on one of them is never
            // reported.
            return type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(x => x.HasCustomAttribute<TAttribute>());
        }

        public static bool HasCustomAttribute<TAttribute>(this MemberInfo member) where TAttribute : Attribute
        {
            return member.IsDefined(typeof(TAttribute), true);
        }
    }
}

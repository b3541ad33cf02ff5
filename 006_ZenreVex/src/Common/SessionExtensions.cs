using System;
using System.Linq;
using System.Reflection;
using Gurock.SmartInspect;

namespace ZenreVex.Common
{
    /// <summary>
    /// Logs an object member by member ("Name: value" lines) for the hand-processing logs.
    /// </summary>
    public static class SessionExtensions
    {
        /// <summary>
        /// Only the members marked with the attribute; members marked LogIgnore are left out.
        /// </summary>
        public static void LogObjectByAttrtibutes(this Session session, string title, object instance, Type attributeType)
        {
            session.LogObject(title, instance, attributeType, typeof(LogIgnoreAttribute));
        }

        /// <summary>
        /// The public properties and fields, limited to those marked includeAttribute and
        /// without those marked excludeAttribute (no limit where null). A member marked Converter
        /// is written by its ILogConverter.
        /// </summary>
        public static void LogObject(this Session session, string title, object instance, Type includeAttribute, Type excludeAttribute)
        {
            var members = instance.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m is FieldInfo || (m is PropertyInfo p && p.CanRead && p.GetIndexParameters().Length == 0))
                .Where(m => includeAttribute == null || m.IsDefined(includeAttribute, true))
                .Where(m => excludeAttribute == null || !m.IsDefined(excludeAttribute, true));

            var lines = members.Select(m =>
            {
                object value = m is FieldInfo f ? f.GetValue(instance) : ((PropertyInfo)m).GetValue(instance);
                var converter = m.GetCustomAttribute<ConverterAttribute>();
                string text = converter != null
                    ? ((ILogConverter)Activator.CreateInstance(converter.ConverterType)).Convert(value)
                    : value?.ToString() ?? "null";
                return m.Name + ": " + text;
            });

            session.LogString(title, string.Join("\n", lines));
        }
    }
}

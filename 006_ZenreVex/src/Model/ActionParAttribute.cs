/*
 * Marks fields with a settable description key; the attribute can only be placed on fields.
 */
using System;

namespace ZenreVex.Model
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ActionParAttribute : Attribute
    {
        public string DescriptionKey { get; set; }
    }
}

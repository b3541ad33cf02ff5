using System;

namespace Common.Annotations
{
    /// <summary> Marks code that is public on purpose and kept even when nothing in the solution uses it. </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class PublicAPIAttribute : Attribute
    {
    }
}

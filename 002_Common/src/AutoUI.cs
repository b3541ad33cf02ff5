using System;
using System.Runtime.CompilerServices;

namespace Common
{
    /// <summary>
    /// Marks classes, properties or fields for automatic view building.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public class AutoViewAttribute : Attribute
    {
        /// <summary>
        /// When true, the marked member is meant to be left out of the built view.
        /// </summary>
        public bool IsIngored { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigAttribute : Attribute
    {
    }

    /// <summary>
    /// Type names the view model class paired with the marked class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewModelAttribute : Attribute
    {
        public Type Type;

        public ViewModelAttribute(Type type)
        {
            Type = type;
        }
    }
}

/*
 * Defines custom attributes that tag properties and fields with metadata for code that reads it by
 * reflection. Some carry a string, one a RoomsPriority value, two carry lists of HhConverters or
 * SideSoftware, and OwnInjectionAttribute and SupportedAttribute carry nothing. Every attribute
 * here except SideSoftwareAttribute limits its targets to properties and fields.
 */
namespace ZenreVex.Common
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using ZenreVex.Poker;
    using global::Common;
    using Hud;

    /// <summary>
    /// Marker attributes read by reflection; Value is set by the constructor and read-only after.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class AbbreviationAttribute : Attribute
    {
        public string Value { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }

        public AbbreviationAttribute(string value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// Holds a single string in Value, which is fixed by the constructor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ClassNameAttribute : Attribute
    {
        public string Value { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }

        public ClassNameAttribute(string value)
        {
            Value = value;
        }
    }
	
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class HhConvertersAttribute : Attribute
	{
		/// <summary>
		/// The field is readonly, so the list reference cannot be swapped, but items can still be
		/// added or removed through it.
		/// </summary>
		public readonly List<HhConverters> Converters;

		/// <summary>
		/// The List constructor copies the array, so changing the caller's array later does not
		/// affect Converters; a null array throws ArgumentNullException.
		/// </summary>
		public HhConvertersAttribute(HhConverters[] converters)
		{
			Converters = new List<HhConverters>(converters);
		}
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class HyperlinkAttribute : Attribute
	{
		public string Value { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }
	}


    /// <summary>
    /// Holds a single string in Value, which is fixed by the constructor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class NameAttribute : Attribute
	{
		public string Value { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }

		public NameAttribute(string value)
		{
			Value = value;
		}
	}

    /// <summary>
    /// Has no members; the information is whether a property or field carries the attribute at all.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class OwnInjectionAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class RoomsPriorityAttribute : Attribute
	{
		public RoomsPriority Value { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }
	}

	/// <summary>
	/// Has no AttributeUsage, so the attribute defaults apply: any target is allowed and only one
	/// use per target. Because of params, several SideSoftware values can be listed inline, and
	/// with none the list is empty.
	/// </summary>
	public class SideSoftwareAttribute : Attribute
	{
		public readonly List<SideSoftware> SideSoftwares;

		public SideSoftwareAttribute(params SideSoftware[] sideSoftwares)
		{
			SideSoftwares = new List<SideSoftware>(sideSoftwares);
		}
	}

    /// <summary>
    /// Has no members; reflection code checks only whether it is present.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class SupportedAttribute : Attribute
	{
	}
}

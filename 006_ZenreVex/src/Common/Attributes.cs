namespace ZenreVex.Common
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using ZenreVex.Poker;
    using global::Common;
    using Hud;

    /// <summary>
    /// Marker attributes read by reflection; Value has a private setter and no constructor sets it,
    /// so an attribute applied in code keeps Value null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class AbbreviationAttribute : Attribute
    {
        public string Value { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ClassNameAttribute : Attribute
    {
        public string Value { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }
    }
	
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class HhConvertersAttribute : Attribute
	{
		/// <summary>
		/// Readonly and never assigned here, so this list stays null unless set elsewhere by
		/// reflection.
		/// </summary>
		public readonly List<HhConverters> Converters;
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class HyperlinkAttribute : Attribute
	{
		public string Value { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }
	}


    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class NameAttribute : Attribute
	{
		public string Value { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }
	}

    /// <summary>
    /// Pure marker with no data; only its presence on a member is checked.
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
	/// Has no AttributeUsage, so unlike the others it can be placed on any target.
	/// </summary>
	public class SideSoftwareAttribute : Attribute
	{
		public readonly List<SideSoftware> SideSoftwares;
	}

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class SupportedAttribute : Attribute
	{
	}
}

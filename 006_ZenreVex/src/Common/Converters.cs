/*
 * Provides WPF value converters. IndexOfConverter is a multi-value converter that gives the
 * position of an item inside an ItemsControl, and it never writes back to the source.
 * RoomToFullNameConverter turns a Rooms value into its FullName text.
 */
namespace ZenreVex.Common
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    using ZenreVex.Poker;
	using ZenreVex.Model;
	using ProZ = global::Common;

	public class IndexOfConverter : IMultiValueConverter
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// values[0] must be the ItemsControl and values[1] the item. If no container exists
			// for the item, for example because it has not been generated yet, ContainerFromItem
			// gives null and the code falls through to DoNothing, so the target keeps its old
			// value.
			if (values[0] is ItemsControl ic)
				if (ic.ItemContainerGenerator.ContainerFromItem(values[1]) is DependencyObject o)
					return ic.ItemContainerGenerator.IndexFromContainer(o);
			return Binding.DoNothing;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)  
		{
            // Returns one DoNothing per target type, so a two-way multibinding never pushes a
            // value back to its sources.
            return targetTypes.Select(x => Binding.DoNothing).ToArray();
        }
    }

    public class RoomToFullNameConverter : ProZ.MarkupConverter
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing needs a boxed Rooms; a null or another type throws.
            return ((Rooms)value).FullName();
        }
    }
}

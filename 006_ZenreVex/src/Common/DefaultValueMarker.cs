/*
 * Declares a control that carries a current value and a default value as two object-typed
 * dependency properties. It has no logic of its own to compare them.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
	public class DefaultValueMarker : Control
	{
		public static readonly DependencyProperty DefaultValueProperty;

		public static readonly DependencyProperty CurrentValueProperty;

		public object CurrentValue
		{
			get => GetValue(CurrentValueProperty);
			set => SetValue(CurrentValueProperty, value);
		}

		public object DefaultValue
		{
			get => GetValue(DefaultValueProperty);
			set => SetValue(DefaultValueProperty, value);
		}

		public DefaultValueMarker()
		{
		}

		static DefaultValueMarker()
		{
			// Both are registered with empty metadata, so each defaults to null until it is set or
			// bound.
			CurrentValueProperty = DependencyProperty.Register("CurrentValue", typeof(object), typeof(DefaultValueMarker), new PropertyMetadata());
			DefaultValueProperty = DependencyProperty.Register("DefaultValue", typeof(object), typeof(DefaultValueMarker), new PropertyMetadata());
		}
	}
}

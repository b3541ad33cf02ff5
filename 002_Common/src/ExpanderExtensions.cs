/*
 * Attaches an ExpanderStateSaver to an Expander through the StateSaver attached property, so each
 * expander carries its own saver. The saver is built either from an IExpanderStateConfig or from
 * any config object wrapped in ExpanderStateProxy, which reaches a named bool property and a Save
 * method by reflection. Both SaveExpansionState overloads return the expander so calls can be
 * chained.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Common
{
    public static partial class ExpanderExtensions
    {
        public static readonly DependencyProperty StateSaverProperty =
            DependencyProperty.RegisterAttached("StateSaver", typeof(ExpanderStateSaver), typeof(ExpanderExtensions),
                new PropertyMetadata(default(PropertyChangedCallback)));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ExpanderStateSaver GetStateSaver(DependencyObject obj)
        {
            return (ExpanderStateSaver)obj.GetValue(StateSaverProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetStateSaver(DependencyObject obj, ExpanderStateSaver value)
        {
            obj.SetValue(StateSaverProperty, value);
        }

        private partial class ExpanderStateProxy : IExpanderStateConfig
        {
            readonly object config;
            readonly string propertyName;

            /// <summary>
            /// The property is looked up by name on every get and set, so config must expose a
            /// public readable and writable bool property called propertyName; otherwise the
            /// null-forgiving lookup throws a NullReferenceException, and a non-bool value fails
            /// the cast.
            /// </summary>
            public bool IsExpanded
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get => (bool)config.GetType().GetProperty(propertyName)!.GetValue(config);
                [MethodImpl(MethodImplOptions.NoInlining)]
                set => config.GetType().GetProperty(propertyName)!.SetValue(config, value);
            }

            /// <summary>
            /// Invokes a public parameterless method named Save on config; if config has no such
            /// method, the call throws.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Save() => config.GetType().GetMethod("Save")!.Invoke(config, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T SaveExpansionState<T>(this T expander, object config, string propertyName)
            where T : Expander
        {
            // Setting the attached property again replaces any saver already attached to this
            // expander.
            SetStateSaver(expander, new ExpanderStateSaver(expander, new ExpanderStateProxy(config, propertyName)));
            return expander;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T SaveExpansionState<T>(this T expander, IExpanderStateConfig iExpanderStateConfig)
            where T : Expander
        {
            SetStateSaver(expander, new ExpanderStateSaver(expander, iExpanderStateConfig));
            return expander;
        }
    }
}

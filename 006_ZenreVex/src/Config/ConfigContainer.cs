/*
 * A content control with a bindable ResetToDefaultCommand dependency property, so a view can
 * attach a reset command to the config content it wraps; the property defaults to null and has no
 * change callback.
 */
#region

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

#endregion

namespace ZenreVex.Config
{
    public class ConfigContainer : ContentControl
    {
        public static readonly DependencyProperty ResetToDefaultCommandProperty =
            DependencyProperty.Register(
                name: nameof(ResetToDefaultCommand),
                propertyType: typeof(ICommand),
                ownerType: typeof(ConfigContainer),
                typeMetadata: new PropertyMetadata()
            );

        public ICommand ResetToDefaultCommand { get => (ICommand)GetValue(ResetToDefaultCommandProperty); set => SetValue(ResetToDefaultCommandProperty, value); }
    }
}
